/*
 * Declares two things: a class-level attribute that carries an interface name as a settable
 * string, and an internal interface for a certificate source. That interface reports whether it is
 * enabled, returns a server certificate looked up by key, and supplies a validator for client
 * certificates.
 */
using System;

namespace SolroFen.Web.Service.Extensions
{
    [AttributeUsageAttribute(AttributeTargets.Class)]
    public class SecurityMessageCertificateAttribute : Attribute
    {
        private string m_sFullInterfaceName;
        public SecurityMessageCertificateAttribute()
        {
        }

        public string FullInterfaceName
        {
            get
            {
                return m_sFullInterfaceName;
            }
            set
            {
                m_sFullInterfaceName = value;
            }
        }
    }

    internal interface ISecurityMessageCertificate
    {
        bool IsEnabled();
        System.Security.Cryptography.X509Certificates.X509Certificate2 GetServerCertificate(string sKey);
        System.IdentityModel.Selectors.X509CertificateValidator GetClientCertificateValidator();
    }
}
