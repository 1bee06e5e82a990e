using System.Runtime.Serialization;

namespace SolroFen.Web.Service
{
    // Fault details IModel declares.
    [DataContract] public class GetSessionFault { }
    [DataContract] public class CallbackQueryPendingFault { }
    [DataContract] public class NativeFault { }
}
