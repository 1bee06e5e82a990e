/*
 * Starts the web service in-process through Program.Start, using settings built by Settings, and
 * talks to it as a client over BasicHttpBinding, NetTcpBinding or JSON. Ports are chosen on the
 * loopback interface by FreePort, and each host is stopped before the next one starts, often on a
 * fresh port. The console output, the AddressInfoCollection lines and the served WSDL show how a
 * host came up. The logging test checks the request and reply entries, runs concurrent net.tcp
 * calls, and finally starts the program as its own mono process that logs to /dev/full.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using SolroFen.Model;
using SolroFen.Web.Service;
using Xunit;

namespace WebServiceTests
{
    /// <summary>
    /// Starts the web service as its program does (Program.Start with the program's settings),
    /// hosting the ModelService stand-in, on free ports of 127.0.0.1.
    /// </summary>
    public class WebServiceTests
    {
        static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so that the host can take the port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return nPort;
        }

        static NameValueCollection Settings(int nPort, int nWsdlPort, bool bSSL, bool bDuplex, string sLogFile, bool bWebScript = false)
        {
            NameValueCollection settings = new NameValueCollection();
            // The service type is given in type-comma-assembly form.
            settings["ServiceType"] = "ModelService.ModelService, ModelService";
            settings["Hostname"] = "127.0.0.1";
            settings["Address"] = "Model";
            // Port and WsdlPort may be equal; the SSL cases pass different values and find the
            // metadata on the WSDL port.
            settings["Port"] = nPort.ToString();
            settings["WsdlPort"] = nWsdlPort.ToString();
            settings["PublishServiceMetadata"] = "true";
            // Booleans are written with bool.ToString, so the values are True or False.
            settings["EnableSSL"] = bSSL.ToString();
            settings["EnableWebScript"] = bWebScript.ToString();
            settings["EnableDuplexBinding"] = bDuplex.ToString();
            // On Mono the raised quotas break the web-script endpoint (see the README).
            settings["EnableMaxReceivedMessageSize"] = (!bWebScript).ToString();
            settings["EnableUnsafeAuthenticationPerDomainAccount"] = "false";
            // An empty LogFile is passed by the tests that do not check logging.
            settings["LogFile"] = sLogFile;
            return settings;
        }

        static IModel Client(int nPort)
        {
            // This client matches the host's endpoint only when SSL and duplex are off:
            // BasicHttpBinding at /Model on the given port.
            return ChannelFactory<IModel>.CreateChannel(new BasicHttpBinding(), new EndpointAddress(string.Format("http://127.0.0.1:{0}/Model", nPort)));
        }

        [Fact]
        public void HostOpensPublishesWsdlRunsSinksAndStops()
        {
            int nPort = FreePort();
            // Console output is captured only around Start, and the finally block restores it so a
            // failing start cannot leave later output in the StringWriter.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Host host;
            try
            {
                host = Program.Start(Settings(nPort, nPort, false, false, ""));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.True(host.Opened);
            Assert.Contains("Mandanten geladen", output.ToString());
            Assert.Contains("bereit (Opened)", output.ToString());
            // The first address line names the contract, the URL and the binding; with SSL and
            // duplex off, the endpoint is plain HTTP.
            Assert.Contains(string.Format("Contract 'IModel' listen on 'http://127.0.0.1:{0}/Model' with 'BasicHttpBinding'", nPort), host.AddressInfoCollection[0]);
            // With metadata publishing on and WsdlPort equal to Port, the WSDL is served on the
            // service's own port under ?wsdl.
            string sWsdl = new WebClient().DownloadString(string.Format("http://127.0.0.1:{0}/Model?wsdl", nPort));
            Assert.Contains("portType name=\"IModel\"", sWsdl);

            host.Stop();
            Assert.False(host.Opened);
            // After Stop nothing answers on the port, so the same download throws a WebException.
            Assert.Throws<WebException>(() => new WebClient().DownloadString(string.Format("http://127.0.0.1:{0}/Model?wsdl", nPort)));
        }

        [Fact]
        public void DuplexAnswersOverNetTcp_WebScriptOverJson_SslAddresses()
        {
            int nPort = FreePort(), nWsdlPort = FreePort();
            using (Host host = Program.Start(Settings(nPort, nWsdlPort, false, true, "")))
            {
                // Duplex moves the endpoint to NetTcpBinding on the same port, and the client
                // connects with SecurityMode.None.
                Assert.Equal(string.Format("Contract 'IModel' listen on 'net.tcp://127.0.0.1:{0}/Model' with 'NetTcpBinding'", nPort), host.AddressInfoCollection[0]);
                IModel model = ChannelFactory<IModel>.CreateChannel(new NetTcpBinding(SecurityMode.None), new EndpointAddress(string.Format("net.tcp://127.0.0.1:{0}/Model", nPort)));
                // A session opened over net.tcp can be read back by its ID on the same channel.
                Session session = model.OpenSession(new Logon { Username = "anna" });
                Assert.Equal(session.ID, model.GetSession(session.ID).ID);
                ((ICommunicationObject)model).Close();
                host.Stop();
            }

            // A new port: a stopped host may still take connections on its old one under Mono.
            nPort = FreePort();
            // With the web-script flag on, Settings also turns the raised message-size quota off;
            // the JSON body wraps the argument in a d object, and the answer must contain an ID
            // field.
            using (Host host = Program.Start(Settings(nPort, nPort, false, false, "", true)))
            {
                WebClient client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                Assert.Contains("\"ID\":", client.UploadString(string.Format("http://127.0.0.1:{0}/Model/OpenSession", nPort), "{\"d\":{\"Username\":\"anna\"}}"));
                host.Stop();
            }

            // SSL: the service on https, the metadata on http at the WSDL port.
            using (Host host = Program.Start(Settings(nPort, nWsdlPort, true, false, "")))
            {
                // With SSL on, entry 0 is the https service address and entry 1 the metadata
                // exchange address, over http on the WSDL port.
                Assert.Contains(string.Format("'https://127.0.0.1:{0}/Model'", nPort), host.AddressInfoCollection[0]);
                Assert.Contains(string.Format("'http://127.0.0.1:{0}/Model/mex'", nWsdlPort), host.AddressInfoCollection[1]);
                // Mono: a host closed before its listener threads have started waits out the
                // one-minute close timeout, so let it run briefly before the stop.
                Thread.Sleep(200);
                host.Stop();
            }

            // SSL with duplex stays on net.tcp.
            using (Host host = Program.Start(Settings(nPort, nWsdlPort, true, true, "")))
            {
                // With duplex as well, the service stays on net.tcp, and the metadata exchange
                // address sits at the WSDL port's root rather than under /Model.
                Assert.Contains(string.Format("'net.tcp://127.0.0.1:{0}/Model'", nPort), host.AddressInfoCollection[0]);
                Assert.Contains(string.Format("'http://127.0.0.1:{0}/mex'", nWsdlPort), host.AddressInfoCollection[1]);
                Thread.Sleep(200);
                host.Stop();
            }
        }

        [Fact]
        public void CallLeavesRequestAndReplyInLogFile()
        {
            int nPort = FreePort();
            // The port number in the name keeps this log apart from those of other runs.
            string sLogFile = Path.Combine(Path.GetTempPath(), "WebServiceTests_" + nPort + ".log");
            using (Host host = Program.Start(Settings(nPort, nPort, false, false, sLogFile)))
            {
                IModel model = Client(nPort);
                // One call is enough to produce one request entry and one reply entry.
                model.GetInterfaceVersion();
                ((ICommunicationObject)model).Close();
                host.Stop();
            }

            string sLog;
            // FileShare.ReadWrite lets the log be read while the stopped host still holds it open.
            using (StreamReader reader = new StreamReader(new FileStream(sLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                sLog = reader.ReadToEnd();
            }
            // The request entry must come first. The slice between the two entries must name the
            // operation, and the text after the reply must name its Response element; sLog is
            // passed as the failure message.
            int nRequest = sLog.IndexOf("Webservice request");
            int nReply = sLog.IndexOf("Webservice reply");
            Assert.True(nRequest >= 0 && nReply > nRequest, sLog);
            Assert.Contains("GetInterfaceVersion", sLog.Substring(nRequest, nReply - nRequest));
            Assert.Contains("GetInterfaceVersionResponse", sLog.Substring(nReply));

            // Calls at the same time (over net.tcp each client is served on its own): every
            // request and reply is logged whole. Another file, as the stopped host above still
            // holds this one, and a new port, as the stopped host may still accept on its old one.
            // The sessions are opened one by one: Mono's listener may mix up connections that
            // arrive at once and reset one of them.
            nPort = FreePort();
            sLogFile = Path.Combine(Path.GetTempPath(), "WebServiceTests_" + nPort + "_parallel.log");
            int nWsdlPort = FreePort();
            using (Host host = Program.Start(Settings(nPort, nWsdlPort, false, true, sLogFile)))
            {
                Exception error = null;
                // Sixteen clients making 25 calls each should leave exactly 400 requests and 400
                // replies in the log.
                Thread[] threads = new Thread[16];
                for (int i = 0; i < threads.Length; i++)
                {
                    // Each channel is created and opened on the test thread, one after another,
                    // before its own thread starts making calls.
                    IModel model = ChannelFactory<IModel>.CreateChannel(new NetTcpBinding(SecurityMode.None), new EndpointAddress(string.Format("net.tcp://127.0.0.1:{0}/Model", nPort)));
                    ((ICommunicationObject)model).Open();
                    threads[i] = new Thread(() =>
                    {
                        try
                        {
                            for (int j = 0; j < 25; j++)
                            {
                                model.GetInterfaceVersion();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the last exception is kept, and any one of them makes the
                            // Assert.Null after the joins fail.
                            error = ex;
                        }
                        ((ICommunicationObject)model).Abort();
                    });
                    threads[i].Start();
                }
                foreach (Thread thread in threads)
                {
                    // Joining every thread makes all calls finish before the host stops and the
                    // log is read.
                    thread.Join();
                }
                host.Stop();
                Assert.Null(error);
            }
            using (StreamReader reader = new StreamReader(new FileStream(sLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                sLog = reader.ReadToEnd();
            }
            // An entry counts only as its header followed directly by a newline and the XML
            // declaration, so an entry split by another thread's write would not match; Split
            // yields one more piece than there are matches.
            Assert.Equal(400, sLog.Split(new string[] { "Webservice request" + Environment.NewLine + "<?xml" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(400, sLog.Split(new string[] { "Webservice reply" + Environment.NewLine + "<?xml" }, StringSplitOptions.None).Length - 1);

            // A log that cannot be written (full disk) does not fail the call. The program runs in
            // its own folder and process, as the unwritable log stays open until the process ends.
            nPort = FreePort();
            string sFolder = Path.Combine(Path.GetTempPath(), "WebServiceTests_" + nPort);
            Directory.CreateDirectory(sFolder);
            // The program and three libraries are copied from the test's base directory into the
            // new folder, overwriting any earlier copies.
            foreach (string sFile in new string[] { "SolroFenWebService.exe", "SolroFen.dll", "Kernel.dll", "ModelService.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFile), Path.Combine(sFolder, sFile), true);
            }
            string sConfig = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolroFenWebService.exe.config"));
            // Plain text replacement moves the config's port 8731 to the free port and points the
            // log at /dev/full, where every write fails for lack of space.
            File.WriteAllText(Path.Combine(sFolder, "SolroFenWebService.exe.config"), sConfig.Replace("8731", nPort.ToString()).Replace("SolroFenWebService.log", "/dev/full"));
            // Standard input and output are redirected so the test can read the program's console
            // instead of sharing its own.
            Process program = Process.Start(new ProcessStartInfo("mono", Path.Combine(sFolder, "SolroFenWebService.exe")) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            try
            {
                string sLine;
                // Lines are read until the program prints the Beenden mit Enter line, or until its
                // output ends.
                while ((sLine = program.StandardOutput.ReadLine()) != null && sLine != "Beenden mit Enter")
                {
                }
                IModel model = Client(nPort);
                // The call must still return a session even though nothing can be written to the
                // log.
                Assert.NotNull(model.OpenSession(new Logon { Username = "anna" }));
                ((ICommunicationObject)model).Abort();
            }
            finally
            {
                // Kill ends the process in whatever state the call left it, and with it the log
                // file the process keeps open.
                program.Kill();
            }
        }

        [Fact]
        public void ClientOpensReadsAndClosesSession_UnknownIdFaults()
        {
            int nPort = FreePort();
            using (Host host = Program.Start(Settings(nPort, nPort, false, false, "")))
            {
                IModel model = Client(nPort);
                Session session = model.OpenSession(new Logon { Username = "anna" });
                // OpenSession returns a non-empty ID that GetSession accepts; after CloseSession,
                // the same ID raises a GetSessionFault.
                Assert.False(string.IsNullOrEmpty(session.ID));
                Assert.Equal(session.ID, model.GetSession(session.ID).ID);
                model.CloseSession(session.ID);
                Assert.Throws<FaultException<GetSessionFault>>(() => model.GetSession(session.ID));
                ((ICommunicationObject)model).Abort();
                host.Stop();
            }
        }
    }
}
