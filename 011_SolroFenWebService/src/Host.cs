/*
 * Builds, opens and closes a WCF ServiceHost for one service type from settings given to the
 * constructor. Start turns the settings into base addresses (GetUriArray) and adds optional
 * message logging and WSDL publishing. It then adds one contract endpoint whose binding follows
 * the SSL, web-script and duplex flags and the certificate modes from SolroFen.Internal.Security
 * (CreateServiceEndpoint), and opens the host. The Opening and Opened events let a service type
 * that implements either IHostEventSink see the host. Opened also sets the flag that Stop and
 * Dispose check before closing.
 */
using System;
using System.Collections.Specialized;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace SolroFen.Web.Service
{
    internal class Host : IDisposable
    {
        private string m_sHostName;
        private string m_sAddress;
        private int m_nPort;
        /// <summary>
        /// When equal to Port, metadata shares the service base address; any other value adds a
        /// separate http base address on this port.
        /// </summary>
        private int m_nWsdlPort;
        private bool m_bEnableSSL;
        private bool m_bEnableWebScript;
        private bool m_bEnableDuplexBinding;
        /// <summary>
        /// When true, Start adds neither the metadata behavior nor any endpoint in code.
        /// </summary>
        private bool m_bDisableCodeBinding;
        private bool m_bEnableMaxReceivedMessageSize;
        private bool m_bEnableUnsafeAuthenticationPerDomainAccount;
        /// <summary>
        /// Created anew by each Start and stays null until then; AddressInfoCollection and
        /// ServerCertificate read it.
        /// </summary>
        private ServiceHost m_serviceHost;
        /// <summary>
        /// Passed to ServiceHost as the implementation type; it is also instantiated through
        /// Activator for the event sink calls.
        /// </summary>
        private Type m_serviceInstanceType;
        /// <summary>
        /// Contract type exposed by the endpoint that CreateServiceEndpoint builds.
        /// </summary>
        private Type m_serviceInterfaceType;
        /// <summary>
        /// Set to true by OnOpened and cleared when this class closes the host; while it is false,
        /// no close is attempted.
        /// </summary>
        private bool m_bServiceHostOpened;

        /// <summary>
        /// Full constructor for endpoints built in code: DisableCodeBinding is false here, and all
        /// values go through the property setters.
        /// </summary>
        public Host(Type serviceInstanceType,
                    Type serviceInterfaceType,
                    string sHostname,
                    string sAddress,
                    int nPort,
                    int nWsdlPort,
                    bool bEnableSSL,
                    bool bEnableWebScript,
                    bool bEnableDuplexBinding,
                    bool bEnableMaxReceivedMessageSize,
                    bool bEnableUnsafeAuthenticationPerDomainAccount)
        {
            m_bServiceHostOpened = false;
            m_serviceHost = null;
            m_serviceInstanceType = serviceInstanceType;
            m_serviceInterfaceType = serviceInterfaceType;
            Hostname = sHostname;
            Address = sAddress;
            Port = nPort;
            WsdlPort = nWsdlPort;
            EnableSSL = bEnableSSL;
            EnableWebScript = bEnableWebScript;
            EnableDuplexBinding = bEnableDuplexBinding;
            DisableCodeBinding = false;
            EnableMaxReceivedMessageSize = bEnableMaxReceivedMessageSize;
            EnableUnsafeAuthenticationPerDomainAccount = bEnableUnsafeAuthenticationPerDomainAccount;
        }

        /// <summary>
        /// Minimal constructor with DisableCodeBinding true. Address stays null and Port is 0, so
        /// GetUriArray yields a single http base on port 0 with an empty path, because
        /// string.Format writes null as empty.
        /// </summary>
        public Host(Type serviceInstanceType,
                    Type serviceInterfaceType,
                    string sHostname)
        {
            m_bServiceHostOpened = false;
            m_serviceHost = null;
            m_serviceInstanceType = serviceInstanceType;
            m_serviceInterfaceType = serviceInterfaceType;
            Hostname = sHostname;
            Port = 0;
            WsdlPort = 0;
            EnableSSL = false;
            EnableWebScript = false;
            DisableCodeBinding = true;
            EnableDuplexBinding = false;
            EnableMaxReceivedMessageSize = false;
            EnableUnsafeAuthenticationPerDomainAccount = false;
        }

        /// <summary>
        /// Closes only an opened host and clears the flag, so a second call does nothing; it
        /// matches CloseServiceHost, which Dispose uses.
        /// </summary>
        public void Stop()
        {
            if (m_serviceHost != null && m_bServiceHostOpened)
            {
                m_serviceHost.Close();
                m_bServiceHostOpened = false;
            }
        }

        /// <summary>
        /// Creates the ServiceHost on the base addresses, adds the endpoints in code unless
        /// DisableCodeBinding (then they come from the configuration file), logs the messages to
        /// sLogFilePath if one is given, and opens it. No replication certificate is used.
        /// </summary>
        public void Start(bool bPublishServiceMetadata, string sLogFilePath)
        {
            // GetUriArray reads Hostname, Port, WsdlPort, Address and the SSL and duplex flags as
            // they stand when Start runs, so properties changed after construction still count.
            m_serviceHost = new ServiceHost(m_serviceInstanceType, GetUriArray());
            // Handlers are attached before Open so that both events fire for this host.
            m_serviceHost.Opening += OnOpening;
            m_serviceHost.Opened += OnOpened;
            if (!string.IsNullOrEmpty(sLogFilePath))
            {
                // The behavior has to be in the description before Open, because
                // ApplyDispatchBehavior runs during opening.
                m_serviceHost.Description.Behaviors.Add(new Extensions.ServiceLogBehavior(sLogFilePath));
            }
            if (!DisableCodeBinding)
            {
                if (bPublishServiceMetadata)
                {
                    // WSDL per GET on the http or https base address
                    ServiceMetadataBehavior metadataBehavior = new ServiceMetadataBehavior();
                    // HttpGetEnabled becomes true if any base is http, and HttpsGetEnabled if any
                    // base is https; SSL with a separate WsdlPort enables both, while a lone
                    // net.tcp base enables neither.
                    foreach (Uri baseAddress in m_serviceHost.BaseAddresses)
                    {
                        metadataBehavior.HttpGetEnabled |= baseAddress.Scheme == Uri.UriSchemeHttp;
                        metadataBehavior.HttpsGetEnabled |= baseAddress.Scheme == Uri.UriSchemeHttps;
                    }
                    m_serviceHost.Description.Behaviors.Add(metadataBehavior);
                }
                // Passing the metadata flag makes CreateServiceEndpoint add the mex endpoint as
                // well.
                CreateServiceEndpoint(bPublishServiceMetadata, false);
            }
            // Open raises Opening, applies the behaviors and then raises Opened; if it throws,
            // Opened never fires and the flag stays false.
            m_serviceHost.Open();
        }

        public string Hostname
        {
            get { return m_sHostName; }
            set { m_sHostName = value; }
        }

        public string Address
        {
            get { return m_sAddress; }
            set { m_sAddress = value; }
        }

        public int Port
        {
            get { return m_nPort; }
            set { m_nPort = value; }
        }

        public int WsdlPort
        {
            get { return m_nWsdlPort; }
            set { m_nWsdlPort = value; }
        }

        public bool EnableSSL
        {
            get { return m_bEnableSSL; }
            set { m_bEnableSSL = value; }
        }

        public bool EnableWebScript
        {
            get { return m_bEnableWebScript; }
            set { m_bEnableWebScript = value; }
        }

        public bool EnableDuplexBinding
        {
            get { return m_bEnableDuplexBinding; }
            set { m_bEnableDuplexBinding = value; }
        }

        public bool Opened
        {
            get { return m_bServiceHostOpened; }
            set { m_bServiceHostOpened = value; }
        }

        public string ServiceName
        {
            get
            {
                // Returns a placeholder when no service type was given.
                if (m_serviceInstanceType == null)
                {
                    return "???";
                }
                else
                {
                    return m_serviceInstanceType.FullName;
                }
            }
        }

        public StringCollection AddressInfoCollection
        {
            get
            {
                StringCollection strCollection = new StringCollection();
                // Requires a prior Start; it lists one line per endpoint in the host description,
                // including mex when that endpoint was added.
                foreach (ServiceEndpoint endpoint in m_serviceHost.Description.Endpoints)
                {
                    strCollection.Add(string.Format("Contract '{0}' listen on '{1}' with '{2}'", endpoint.Contract.Name, endpoint.Address.ToString(), endpoint.Binding.Name));
                }
                return strCollection;
            }
        }

        public bool DisableCodeBinding
        {
            get { return m_bDisableCodeBinding; }
            set { m_bDisableCodeBinding = value; }
        }

        public bool EnableMaxReceivedMessageSize
        {
            get { return m_bEnableMaxReceivedMessageSize; }
            set { m_bEnableMaxReceivedMessageSize = value; }
        }

        public bool EnableUnsafeAuthenticationPerDomainAccount
        {
            get { return m_bEnableUnsafeAuthenticationPerDomainAccount; }
            set { m_bEnableUnsafeAuthenticationPerDomainAccount = value; }
        }

        public string ServerCertificate
        {
            get
            {
                // Requires a prior Start; it returns the thumbprint of the certificate set on the
                // host credentials, or an empty string when none is set.
                if (m_serviceHost.Credentials != null &&
                    m_serviceHost.Credentials.ServiceCertificate != null &&
                    m_serviceHost.Credentials.ServiceCertificate.Certificate != null)
                {
                    return m_serviceHost.Credentials.ServiceCertificate.Certificate.Thumbprint;
                }
                else
                {
                    return "";
                }
            }
        }

        private void CloseServiceHost()
        {
            // Called by Dispose; only an opened host is closed.
            if (m_serviceHost != null && m_bServiceHostOpened)
            {
                m_serviceHost.Close();
                m_bServiceHostOpened = false;
            }
        }

        // Called when the host element is being opened.
        protected void OnOpening(object sender, EventArgs e)
        {
            // Any exception from the interface check, the construction or the sink call is
            // swallowed, so it never stops the host from opening.
            try
            {
                // Each check creates its own instance of the service type, so a type that
                // implements both interfaces is instantiated twice per event.
                if (HasServiceHostEventSinkInterface(typeof(IHostEventSink)))
                {
                    // Activator needs a public parameterless constructor; the instance is used
                    // only for this one call.
                    IHostEventSink serviceInst = (IHostEventSink)Activator.CreateInstance(m_serviceInstanceType);
                    ServiceHost serviceHost = (ServiceHost)sender;
                    // Runs before the host builds its runtime, so changes the sink makes to the
                    // host description still take effect.
                    serviceInst.OnServiceHostCreating(ref serviceHost);
                }
                // The second sink interface, from another namespace, is checked and called in the
                // same way.
                if (HasServiceHostEventSinkInterface(typeof(WeltaRo.Web.Service.IHostEventSink)))
                {
                    WeltaRo.Web.Service.IHostEventSink serviceInst = (WeltaRo.Web.Service.IHostEventSink)Activator.CreateInstance(m_serviceInstanceType);
                    ServiceHost serviceHost = (ServiceHost)sender;
                    serviceInst.OnServiceHostCreating(ref serviceHost);
                }
            }
            catch (Exception)
            {
            }
        }

        // Called when the host element has been opened.
        protected void OnOpened(object sender, EventArgs e)
        {
            // Set before the sinks run, so the host counts as open even if a sink throws.
            m_bServiceHostOpened = true;

            try
            {
                // Same pattern as OnOpening, but OnServiceHostCreated is called on fresh
                // instances, and any exception is dropped.
                if (HasServiceHostEventSinkInterface(typeof(IHostEventSink)))
                {
                    IHostEventSink serviceInst = (IHostEventSink)Activator.CreateInstance(m_serviceInstanceType);
                    ServiceHost serviceHost = (ServiceHost)sender;
                    serviceInst.OnServiceHostCreated(ref serviceHost);
                }
                if (HasServiceHostEventSinkInterface(typeof(WeltaRo.Web.Service.IHostEventSink)))
                {
                    WeltaRo.Web.Service.IHostEventSink serviceInst = (WeltaRo.Web.Service.IHostEventSink)Activator.CreateInstance(m_serviceInstanceType);
                    ServiceHost serviceHost = (ServiceHost)sender;
                    serviceInst.OnServiceHostCreated(ref serviceHost);
                }
            }
            catch (Exception)
            {
            }
        }

        protected Uri[] GetUriArray()
        {
            Uri[] baseAddr;

            // There are three layouts: SSL without duplex gives https, duplex gives net.tcp (SSL
            // then affects only the binding), and everything else gives plain http. An equal
            // WsdlPort gives one base; a different WsdlPort adds an http base on that port.
            if (EnableSSL && !EnableDuplexBinding)
            {
                // Wenn verschlüsselt, dann immer auf https; Duplex bleibt auf net.tcp (unten)
                if (WsdlPort == Port)
                {
                    // Kein Mex
                    baseAddr = new Uri[1];
                    // Address is the path of the base address, so the endpoint is later added at
                    // an empty relative address.
                    baseAddr[0] = new Uri(string.Format("https://{0}:{1}/{2}", Hostname, Port, Address));
                }
                else
                {
                    baseAddr = new Uri[2];
                    // Example: with Port 443 and WsdlPort 8080 there are two bases, https on 443
                    // and http on 8080, each with Address as its path, so the WSDL can be fetched
                    // over plain http.
                    baseAddr[0] = new Uri(string.Format("https://{0}:{1}/{2}", Hostname, Port, Address));
                    if (WsdlPort != Port)
                    {
                        baseAddr[1] = new Uri(string.Format("http://{0}:{1}/{2}", Hostname, WsdlPort, Address));
                    }
                }
            }
            else
            {
                if (EnableDuplexBinding)
                {
                    if (WsdlPort == Port)
                    {
                        // Kein Mex
                        baseAddr = new Uri[1];
                        // net.tcp bases carry no path; CreateServiceEndpoint puts Address into the
                        // endpoint's relative address instead.
                        baseAddr[0] = new Uri(string.Format("net.tcp://{0}:{1}", Hostname, Port));
                    }
                    else
                    {
                        baseAddr = new Uri[2];
                        baseAddr[0] = new Uri(string.Format("net.tcp://{0}:{1}", Hostname, Port));
                        if (WsdlPort != Port)
                        {
                            // The metadata base for duplex, which also has no Address path.
                            baseAddr[1] = new Uri(string.Format("http://{0}:{1}", Hostname, WsdlPort));
                        }
                    }
                }
                else
                {
                    // Plain http uses only Port and ignores WsdlPort, so metadata shares this
                    // single base.
                    baseAddr = new Uri[1];
                    baseAddr[0] = new Uri(string.Format("http://{0}:{1}/{2}", Hostname, Port, Address));
                }
            }

            return baseAddr;
        }

        /// <summary>
        /// Adds the one contract endpoint built in code and, when asked, a mex endpoint; it returns
        /// the contract endpoint. bUseReplicationCertificate affects only the duplex binding.
        /// </summary>
        protected ServiceEndpoint CreateServiceEndpoint(bool bPublishServiceMetadata, bool bUseReplicationCertificate)
        {
            BasicHttpBinding httpBinding;
            WebHttpBinding webBinding;
            NetTcpBinding netTCPBinding;
            Binding binding;
            ServiceEndpoint serviceEndpoint;

            bool bCertificateAuthentication;
            HttpClientCredentialType nClientCredentialType;
            // Windows client credentials are required when either certificate authentication mode
            // is nonzero. The web-script and basic HTTP bindings use this credential type.
            if (SolroFen.Internal.Security.GetCertificateAuthenticationMode() == 0 && SolroFen.Internal.Security.GetClientCertificateAuthenticationMode() == 0)
            {
                // Both modes 0 means no client credential; without SSL the binding then also has
                // no transport security.
                bCertificateAuthentication = false;
                nClientCredentialType = HttpClientCredentialType.None;
            }
            else
            {
                bCertificateAuthentication = true;
                nClientCredentialType = HttpClientCredentialType.Windows;
            }

            // Binding precedence: web script wins over duplex, and duplex wins over basic HTTP.
            if (EnableWebScript)
            {
                // The same rule applies to the basic binding: SSL gives Transport; otherwise
                // certificate authentication gives TransportCredentialOnly, which sends Windows
                // credentials over plain http; otherwise the mode is None.
                WebHttpSecurityMode nWebBindingSecurityMode = WebHttpSecurityMode.None;
                if (EnableSSL)
                {
                    nWebBindingSecurityMode = WebHttpSecurityMode.Transport;
                }
                else
                {
                    if (bCertificateAuthentication)
                    {
                        nWebBindingSecurityMode = WebHttpSecurityMode.TransportCredentialOnly;
                    }
                }

                webBinding = new WebHttpBinding();
                webBinding.Security.Mode = nWebBindingSecurityMode;

                webBinding.Security.Transport.ClientCredentialType = nClientCredentialType;

                // An empty relative address puts the endpoint at the base address, which already
                // contains Address.
                serviceEndpoint = m_serviceHost.AddServiceEndpoint(m_serviceInterfaceType, webBinding, "");

                if (EnableMaxReceivedMessageSize)
                {
                    // Quotas are raised after AddServiceEndpoint; the endpoint keeps this same
                    // binding object, so the values still apply when Open builds the listener.
                    webBinding.MaxReceivedMessageSize = Int32.MaxValue;
                    webBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                    webBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                    webBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                    EnableMaxItemsInObjectGraph(serviceEndpoint);
                }

                // Adds the behavior that exposes the contract to script clients over the web HTTP
                // binding.
                WebScriptEnablingBehavior webScriptBehaviour = new WebScriptEnablingBehavior();
                serviceEndpoint.Behaviors.Add(webScriptBehaviour);
            }
            else
            {
                if (EnableDuplexBinding)
                {
                    netTCPBinding = new NetTcpBinding();
                    // The largest TimeSpan gives sends on this binding no practical time limit.
                    netTCPBinding.SendTimeout = TimeSpan.MaxValue;

                    // Without SSL, security is switched off; with SSL and no replication
                    // certificate, the binding keeps the default NetTcpBinding security mode.
                    if (!EnableSSL)
                    {
                        netTCPBinding.Security.Mode = SecurityMode.None;
                    }
                    // Replaces either case with message security and client certificates; Start
                    // always passes false here.
                    if (bUseReplicationCertificate)
                    {
                        netTCPBinding.Security.Mode = SecurityMode.Message;
                        netTCPBinding.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;
                    }

                    // Address becomes the relative address under the path-less net.tcp base.
                    serviceEndpoint = m_serviceHost.AddServiceEndpoint(m_serviceInterfaceType, netTCPBinding, Address);

                    if (EnableMaxReceivedMessageSize)
                    {
                        netTCPBinding.MaxReceivedMessageSize = Int32.MaxValue;
                        netTCPBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                        netTCPBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                        netTCPBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                        EnableMaxItemsInObjectGraph(serviceEndpoint);
                    }
                }
                else
                {
                    // Same mode rule as for the web binding above.
                    BasicHttpSecurityMode nBasicBindingSecurityMode = BasicHttpSecurityMode.None;
                    if (EnableSSL)
                    {
                        nBasicBindingSecurityMode = BasicHttpSecurityMode.Transport;
                    }
                    else
                    {
                        if (bCertificateAuthentication)
                        {
                            nBasicBindingSecurityMode = BasicHttpSecurityMode.TransportCredentialOnly;
                        }
                    }

                    httpBinding = new BasicHttpBinding();
                    httpBinding.Security.Mode = nBasicBindingSecurityMode;
                    httpBinding.Security.Transport.ClientCredentialType = nClientCredentialType;

                    serviceEndpoint = m_serviceHost.AddServiceEndpoint(m_serviceInterfaceType, httpBinding, "");

                    if (EnableMaxReceivedMessageSize)
                    {
                        httpBinding.MaxReceivedMessageSize = Int32.MaxValue;
                        httpBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                        httpBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                        httpBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                        EnableMaxItemsInObjectGraph(serviceEndpoint);
                    }
                }
            }

            if (bPublishServiceMetadata)
            {
                // The mex binding matches the base address that the relative mex address can
                // resolve against. SSL without duplex and a single https base gives https, and
                // duplex with a single net.tcp base gives tcp. Every other case has an http base
                // and uses http.
                if (EnableSSL && !EnableDuplexBinding && Port == WsdlPort)
                {
                    binding = MetadataExchangeBindings.CreateMexHttpsBinding();
                }
                else
                {
                    if (EnableDuplexBinding && Port == WsdlPort)
                    {
                        binding = MetadataExchangeBindings.CreateMexTcpBinding();
                    }
                    else
                    {
                        binding = MetadataExchangeBindings.CreateMexHttpBinding();
                    }
                }

                // Relative address mex, resolved against the base address whose scheme matches the
                // chosen binding.
                m_serviceHost.AddServiceEndpoint("IMetadataExchange", binding, "mex");
            }

            return serviceEndpoint;
        }

        protected void EnableMaxItemsInObjectGraph(ServiceEndpoint endpoint)
        {
            // Covers every operation of the endpoint's contract; an operation without a data
            // contract serializer behavior gets one added, so the limit is set in every case.
            foreach (OperationDescription opDescription in endpoint.Contract.Operations)
            {
                DataContractSerializerOperationBehavior dataContractBehavior = opDescription.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (dataContractBehavior == null)
                {
                    dataContractBehavior = new DataContractSerializerOperationBehavior(opDescription);
                    opDescription.Behaviors.Add(dataContractBehavior);
                }
                dataContractBehavior.MaxItemsInObjectGraph = Int32.MaxValue;
            }
        }

        protected bool HasServiceHostEventSinkInterface(Type sinkInterfaceType)
        {
            if (m_serviceInstanceType == null)
            {
                return false;
            }

            try
            {
                // Matches by full interface name through Type.GetInterface; any exception, such as
                // an ambiguous match, returns false, as does a null service type.
                if (m_serviceInstanceType.GetInterface(sinkInterfaceType.FullName) == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region IDisposable Support
        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Only the path through Dispose closes the host.
            if (disposing)
            {
                CloseServiceHost();
            }
            else
            {
                // kein unmanaged code vorhanden, daher nichts auszuführen
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
