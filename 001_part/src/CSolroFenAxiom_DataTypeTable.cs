/*
 * Follows the dispose pattern but frees nothing: Dispose() routes to Dispose(true), whose cleanup
 * method is empty.
 */
using System;
using System.Runtime.InteropServices;

public class CSolroFenAxiom_DataTypeTable : IDisposable
{
    public CSolroFenAxiom_DataTypeTable()
    {
    }

    private void ReleaseResources()
    {
    }

    /// <summary>
    /// Overrides receive true from Dispose(); false skips ReleaseResources.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
            ReleaseResources();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
