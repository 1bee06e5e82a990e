/*
 * Carries logon data as a WCF data contract: user name, current and new password, a timeout in
 * minutes, language and region, and how the password is encoded. The constructor sets plain
 * defaults, and the properties read and write the fields directly. CreateFromWindowsLogon builds a
 * logon whose only set value is the user name of the calling Windows identity.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Security.Principal;

namespace SolroFen.Model
{
    [DataContract]
    public class Logon
    {
        /// <summary>
        /// Serialized as its number. A Logon that never sets PasswordEncryptionMethod carries 0,
        /// the first member.
        /// </summary>
        public enum PASSWORD_ENCRYPTION_METHOD
        {
            eWeltaRoPublicSymmetricEncryption = 0,
            eWeltaRoInternalHashEncryption = 1
        }

        /// <summary>
        /// IsRequired makes DataContractSerializer reject incoming data that lacks Username. Every
        /// other member may be absent and then keeps its type default.
        /// </summary>
        [DataMember(Name = "Username", IsRequired = true)]
        internal string m_sUsername;

        [DataMember(Name = "Password", IsRequired = false)]
        internal string m_sPassword;

        [DataMember(Name = "NewPassword", IsRequired = false)]
        internal string m_sNewPassword;

        [DataMember(Name = "TimeoutMinutes", IsRequired = false)]
        internal int m_nTimeoutMinutes;

        [DataMember(Name = "CryptedPassword", IsRequired = false)]
        internal bool m_bCryptedPassword;

        [DataMember(Name = "MetadataMode", IsRequired = false)]
        internal bool m_bMetadataMode;

        [DataMember(Name = "LanguageName", IsRequired = false)]
        internal string m_sLanguageName;

        [DataMember(Name = "RegionName", IsRequired = false)]
        internal string m_sRegionName;

        [DataMember(Name = "PasswordEncryptionMethod", IsRequired = false)]
        internal PASSWORD_ENCRYPTION_METHOD m_ePasswordEncryptionMethod;

        /// <summary>
        /// These values equal the field defaults anyway, and the remaining fields stay null.
        /// Deserialized instances skip this constructor, so absent members get the same defaults.
        /// </summary>
        public Logon()
        {
            m_bCryptedPassword  = false;
            m_nTimeoutMinutes   = 0;
            m_bMetadataMode     = false;
        }

        public string Username
        {
            get { return m_sUsername;  }
            set { m_sUsername = value; }
        }

        public string Password
        {
            get { return m_sPassword;  }
            set { m_sPassword = value; }
        }

        public string NewPassword
        {
            get { return m_sNewPassword;  }
            set { m_sNewPassword = value; }
        }

        public int TimeoutMinutes
        {
            get { return m_nTimeoutMinutes;  }
            set { m_nTimeoutMinutes = value; }
        }

        public bool CryptedPassword
        {
            get { return m_bCryptedPassword;  }
            set { m_bCryptedPassword = value; }
        }

        public bool MetadataMode
        {
            get { return m_bMetadataMode;  }
            set { m_bMetadataMode = value; }
        }

        public string LanguageName
        {
            get { return m_sLanguageName;  }
            set { m_sLanguageName = value; }
        }

        public string RegionName
        {
            get { return m_sRegionName;  }
            set { m_sRegionName = value; }
        }

        public PASSWORD_ENCRYPTION_METHOD PasswordEncryptionMethod
        {
            get { return m_ePasswordEncryptionMethod;  }
            set { m_ePasswordEncryptionMethod = value; }
        }

        /// <summary>
        /// Both failure cases throw ArgumentException rather than returning null, so callers get
        /// either a Logon with a user name or an exception.
        /// </summary>
        internal static Logon CreateFromWindowsLogon(string sPrincipalPermissionRule)
        {
            // This method is used when the CLI method is called with principal permission set / OperationBehavior autoImpersonate.
            // In this case we can then read the windows identity name from the current service security context...

            ServiceSecurityContext ssc = ServiceSecurityContext.Current;
            if (ssc == null)
            {
                throw new System.ArgumentException("Create Logon with Windows authentication failed because there is no current ServiceSecurityContext available for windows logon.");
            }
            
            WindowsIdentity identity = ssc.WindowsIdentity;
            if (identity == null)
            {
                throw new System.ArgumentException("Create Logon with Windows authentication failed because there is no current WindowsIdentity available for windows logon.");
            }

            // Now create the logon from the windows identity
            var xLogon = new Logon();
            xLogon.m_sUsername = identity.Name;

            return xLogon;
        }
    } // class Logon  

} // namespace SolroFen.Model
