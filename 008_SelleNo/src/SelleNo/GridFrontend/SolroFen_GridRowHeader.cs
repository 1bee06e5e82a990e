/*
 * Builds a row header cell with its own private view, an Arial 9 font and a solid white
 * background, and exposes back color, fore color, alignment and font as properties that read and
 * write that view.
 */
namespace SelleNo.GridFrontend
{
    using SourceGrid;
    using System.Drawing;

    public class SolroFen_GridRowHeader : SourceGrid.Cells.RowHeader
    {
        private SourceGrid.Cells.Views.RowHeader view = new SourceGrid.Cells.Views.RowHeader();

        public SolroFen_GridRowHeader(string name) : base(name)
        {
            this.view.Font = new Font("Arial", 9f);
            // Replaces the shared default view that the base RowHeader constructor assigns, so
            // styling this cell leaves other row headers unchanged.
            base.View = this.view;
            DevAge.Drawing.VisualElements.RowHeader header = new DevAge.Drawing.VisualElements.RowHeader();
            header.BackColor = Color.White;
            header.BackgroundColorStyle = DevAge.Drawing.BackgroundColorStyle.Solid;
            this.view.ElementsDrawMode = DevAge.Drawing.ElementsDrawMode.Covering;
            this.view.Background = header;
            // Goes through the property below, so the color lands on the private view after the
            // background element is attached.
            this.BackColor = Color.White;
        }


        /// <summary>
        /// These four properties all forward to base.View, which after construction is the private
        /// view.
        /// </summary>
        public Color BackColor
        {
            get{return base.View.BackColor;}
            set{base.View.BackColor = value;}
        }

        public Color ForeColor
        {
            get{return base.View.ForeColor;}
            set{base.View.ForeColor = value;}
        }

        public DevAge.Drawing.ContentAlignment TextAlignment
        {
            get{return base.View.TextAlignment;}
            set{base.View.TextAlignment = value;}
        }

        public Font CellFont
        {
            get{return base.View.Font;}
            set{base.View.Font = value;}
        }
    }
}
