using System.Diagnostics;

namespace SolroFen.Internal
{
    /// <summary>
    /// Writes to the trace listeners of the process (the debug output unless a listener is
    /// configured).
    /// </summary>
    public static class Event
    {
        public static void WriteTrace(string sTitle, string sText)
        {
            Trace.WriteLine(sText, sTitle);
        }
    }
}
