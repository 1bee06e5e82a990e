namespace SelleNo
{
    /// <summary>
    /// Grid des Test-Hauptformulars.
    /// </summary>
    public class MyGrid : SourceGrid.Grid
    {
    }
}
