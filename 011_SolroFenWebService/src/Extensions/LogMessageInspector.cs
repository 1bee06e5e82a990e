using System;
using System.IO;
using System.Text;
using System.Xml;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace SolroFen.Web.Service.Extensions {

    /// <summary>
    /// Zum Logging vom SOAP Nachrichten
    /// </summary>
    public class LogMessageInspector : IDispatchMessageInspector,  IDisposable
    {
        private string m_sLogFilePath;
        private TextWriter m_txtWriter;

        /// <summary>
        /// An empty or null path, or a file that cannot be opened, leaves the writer null, so every
        /// message goes to the trace instead. An existing file is overwritten.
        /// </summary>
        public LogMessageInspector(string sLogFilePath, EndpointDispatcher endpointDispatcher)
        {
            m_txtWriter = null;
            m_sLogFilePath = sLogFilePath;
            if (!string.IsNullOrEmpty(sLogFilePath))
            {
                try
                {
                    m_txtWriter = new StreamWriter(m_sLogFilePath);
                    if (endpointDispatcher != null)
                    {
                        m_txtWriter.WriteLine("========================================");
                        m_txtWriter.WriteLine("Vertrag: {0}; Adresse: {1}", endpointDispatcher.ContractName, endpointDispatcher.EndpointAddress);
                        m_txtWriter.WriteLine("========================================");
                        m_txtWriter.WriteLine("");
                    }
                }
                catch (Exception ex)
                {
                    SolroFen.Internal.Event.WriteTrace("Logfile creation error", ex.Message);
                }
            }
        }

        /// <summary>
        /// Safe to call with no file open.
        /// </summary>
        void CloseLogFile()
        {
            if (m_txtWriter != null)
            {
                m_txtWriter.Flush();
                m_txtWriter.Close();
            }
        }

        #region IDispatchMessageInspector Members
        /// <summary>
        /// A message can be read only once. The buffered copy lets one copy be logged and a fresh
        /// one be passed on. XML errors are rethrown so the request fails; other errors are only
        /// traced, and the request is passed on fresh from the buffered copy. Returns null, so no
        /// correlation state reaches BeforeSendReply.
        /// </summary>
        public virtual object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            MessageBuffer buf = null;
            try
            {
                buf = request.CreateBufferedCopy(Int32.MaxValue);
                request = TraceMessage(buf, "Webservice request");
            }
            catch (XmlException xmlEx)
            {
                SolroFen.Internal.Event.WriteTrace("Logging AfterReceiveRequest failed: ", xmlEx.Message);
                throw;
            }
            catch (Exception e)
            {
                SolroFen.Internal.Event.WriteTrace("Logging AfterReceiveRequest failed: ", e.Message);
                if (buf != null)
                {
                    request = buf.CreateMessage();
                }
            }
            return null;
        }

        /// <summary>
        /// Logging errors are traced and never fail the reply: it is passed on fresh from the
        /// buffered copy.
        /// </summary>
        public virtual void BeforeSendReply(ref Message reply, object correlationState)
        {
            MessageBuffer buf = null;
            try
            {
                buf = reply.CreateBufferedCopy(Int32.MaxValue);
                reply = TraceMessage(buf, "Webservice reply");
            }
            catch (Exception e)
            {
                SolroFen.Internal.Event.WriteTrace("Logging BeforeSendReply failed: ", e.Message);
                if (buf != null)
                {
                    reply = buf.CreateMessage();
                }
            }
        }
        #endregion

        #region LogMessageInspector Members
        /// <summary>
        /// Creates two messages from the buffer: one is written to the log, and the other is
        /// returned to replace the consumed original.
        /// </summary>
        protected Message TraceMessage(MessageBuffer buf, string sTitle)
        {
            Message msg = buf.CreateMessage();// Do not close the original message!!! Stream may have been consumed !!! System.ServiceModel.Dispatcher.MessageDispatcher.AddServiceCertificateIdentityClaims
            XmlWriter xmlWriter;
            XmlWriterSettings xmlSettings;

            StringBuilder sb = new StringBuilder();
            xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;
            xmlWriter = XmlWriter.Create(sb, xmlSettings);
            msg.WriteMessage(xmlWriter);
            xmlWriter.Close();
            TraceMessage(sb.ToString(), sTitle);

            return buf.CreateMessage();
        }

        /// <summary>
        /// Flushes after each entry so the file stays current even if Dispose is never called.
        /// Calls served at the same time write their entries one after the other.
        /// </summary>
        protected void TraceMessage(string sMsg, string sTitle)
        {
            if (m_txtWriter != null)
            {
                lock (m_txtWriter)
                {
                    m_txtWriter.WriteLine("========================================");
                    m_txtWriter.WriteLine(DateTime.Now.ToLongTimeString());
                    m_txtWriter.WriteLine(sTitle);
                    m_txtWriter.WriteLine(sMsg);

                    m_txtWriter.Flush();
                }
            }
            else
            {
                SolroFen.Internal.Event.WriteTrace(sTitle, sMsg);
            }
        }
        #endregion

        #region IDisposable Support
        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose closes the file.
            if (disposing)
            {
                CloseLogFile();
            }
            else
            {
                // kein unmanaged code vorhanden, daher nichts auszuführen
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
