/*
 * Adds message logging to a service host. ApplyDispatchBehavior runs while the ServiceHost opens
 * and gives every endpoint dispatcher its own LogMessageInspector, each built with the log file
 * path stored at construction. The other two interface methods do nothing. It can be placed as an
 * attribute or added to Description.Behaviors before opening, as Host.Start does.
 */
using System;
using System.Collections.ObjectModel;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace SolroFen.Web.Service.Extensions
{
    [AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ServiceLogBehavior : Attribute, IServiceBehavior
    {
        string m_sLogFilePath;

        public ServiceLogBehavior(string sLogFilePath)
        {
            m_sLogFilePath = sLogFilePath;
        }


#region IServiceBehavior Members
        public virtual void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public virtual void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            for (int i = 0; i < serviceHostBase.ChannelDispatchers.Count; i++)
            {
                // Dispatchers that are not ChannelDispatcher instances are skipped.
                ChannelDispatcher channelDispatcher = serviceHostBase.ChannelDispatchers[i] as ChannelDispatcher;
                if (channelDispatcher != null)
                {
                    foreach (EndpointDispatcher endpointDispatcher in channelDispatcher.Endpoints)
                    {
                        // Each inspector opens its own writer on the path in its constructor and
                        // writes a header with this endpoint's contract name and address.
                        LogMessageInspector inspector = new LogMessageInspector(m_sLogFilePath, endpointDispatcher);
                        endpointDispatcher.DispatchRuntime.MessageInspectors.Add(inspector);
                    }
                }
            }
        }

        public virtual void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
#endregion
    }
}
