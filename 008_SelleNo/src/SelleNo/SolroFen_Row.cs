/*
 * Row header cell that also carries its data row and grid row, both set by callers after
 * construction.
 */
namespace SelleNo
{
    using SelleNo.GridFrontend;
    using SourceGrid;

    public class SolroFen_Row : SourceGrid.Cells.RowHeader
    {
        public PitDataRow DataRow { get; set; }

        public SolroFen_Row(string text)
            : base(text)
        {
        }

        public SolroFen_GridRow GridRow { get; set; }
    }
}
