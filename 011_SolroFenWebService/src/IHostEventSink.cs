/*
 * Lets a service type see its ServiceHost before and after Host opens it.
 */
using System.ServiceModel;

namespace SolroFen.Web.Service {
    public interface IHostEventSink {
        void OnServiceHostCreating(ref ServiceHost serviceHost);
        void OnServiceHostCreated(ref ServiceHost serviceHost);
    }
}
