/*
 * Defines a row header cell that starts with the shared default row header view, adds the
 * Unselectable and MouseInvalidate controllers, and turns on height resizing.
 */
namespace SourceGrid.Cells
{
	public class RowHeader : Cell
	{
		public RowHeader() : this(null)
		{
		}

		public RowHeader(object cellValue) : base(cellValue)
		{
			this.View = SourceGrid.Cells.Views.RowHeader.Default;

			this.AddController(SourceGrid.Cells.Controllers.Unselectable.Default);
			this.AddController(SourceGrid.Cells.Controllers.MouseInvalidate.Default);
			this.ResizeEnabled = true;
		}

		public bool ResizeEnabled
		{
			get
			{
				// Reads as true only when the controller found for the Resizable type is the
				// shared ResizeHeight instance.
				return this.FindController(typeof(SourceGrid.Cells.Controllers.Resizable)) == SourceGrid.Cells.Controllers.Resizable.ResizeHeight;
			}
			set
			{
				// Checking first keeps the controller from being added twice or removed when it is
				// absent.
				if (value != this.ResizeEnabled)
				{
					if (value == true)
                    {
                        this.AddController(SourceGrid.Cells.Controllers.Resizable.ResizeHeight);
                    }
					else
                    {
						this.RemoveController(SourceGrid.Cells.Controllers.Resizable.ResizeHeight);
                    }
				}
			}
		}
	}
}
