using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("WebServiceTests")]

namespace SolroFen.Web.Service
{
    /// <summary>
    /// The web service program: hosts the service type named in its settings (App.config,
    /// appSettings) behind IModel and runs until Enter is pressed.
    /// </summary>
    internal class Program
    {
        static void Main(string[] args)
        {
            using (Host host = Start(ConfigurationManager.AppSettings))
            {
                Console.WriteLine("Dienst '{0}' gestartet", host.ServiceName);
                foreach (string sAddressInfo in host.AddressInfoCollection)
                {
                    Console.WriteLine(sAddressInfo);
                }
                Console.WriteLine("Beenden mit Enter");
                Console.ReadLine();
                host.Stop();
            }
        }

        /// <summary>
        /// Creates the Host from the settings and opens it.
        /// </summary>
        internal static Host Start(NameValueCollection settings)
        {
            Host host = new Host(Type.GetType(settings["ServiceType"], true),
                                 typeof(IModel),
                                 settings["Hostname"],
                                 settings["Address"],
                                 int.Parse(settings["Port"]),
                                 int.Parse(settings["WsdlPort"]),
                                 bool.Parse(settings["EnableSSL"]),
                                 bool.Parse(settings["EnableWebScript"]),
                                 bool.Parse(settings["EnableDuplexBinding"]),
                                 bool.Parse(settings["EnableMaxReceivedMessageSize"]),
                                 bool.Parse(settings["EnableUnsafeAuthenticationPerDomainAccount"]));
            host.Start(bool.Parse(settings["PublishServiceMetadata"]), settings["LogFile"]);
            return host;
        }
    }
}
