using System.Drawing;

namespace SourceGrid.Extensions.PingGrids.Cells
{
    /// <summary>
    /// CheckBox, use the BackColor to set color of the box.
    /// Can use Image property too.
    /// </summary>
    public class CheckBox : SourceGrid.Cells.Virtual.CheckBox
    {
        public CheckBox()
        {
            // Every instance adds its own PingGridValueModel to the cell model.
            Model.AddModel(new PingGridValueModel());
        }
    }
}
