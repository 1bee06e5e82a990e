using System.ServiceModel;

namespace WeltaRo.Web.Service {
    /// <summary>
    /// The sink of WeltaRo services, a type of its own beside SolroFen.Web.Service.IHostEventSink:
    /// Host calls each interface the service type implements once per event.
    /// </summary>
    public interface IHostEventSink {
        void OnServiceHostCreating(ref ServiceHost serviceHost);
        void OnServiceHostCreated(ref ServiceHost serviceHost);
    }
}
