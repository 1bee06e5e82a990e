// Stand-in for SourceGrid's cell controllers (SourceGrid.Cells.Controllers): the grid calls each
// controller of a cell, in the order added, for mouse, key, value-changed and edit-starting events.
// Written from the callers in 008_SelleNo.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SourceGrid.Cells.Controllers
{
    public interface IController
    {
        void OnMouseDown(CellContext sender, MouseEventArgs e);

        void OnMouseUp(CellContext sender, MouseEventArgs e);

        void OnClick(CellContext sender, EventArgs e);

        void OnDoubleClick(CellContext sender, EventArgs e);

        void OnKeyDown(CellContext sender, KeyEventArgs e);

        void OnKeyUp(CellContext sender, KeyEventArgs e);

        void OnValueChanged(CellContext sender, EventArgs e);

        void OnEditStarting(CellContext sender, CancelEventArgs e);
    }

    /// <summary>
    /// Every method does nothing; subclasses override what they handle.
    /// </summary>
    public class ControllerBase : IController
    {
        public ControllerBase()
        {
        }

        public virtual void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
        }

        public virtual void OnClick(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnDoubleClick(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnKeyDown(CellContext sender, KeyEventArgs e)
        {
        }

        public virtual void OnKeyUp(CellContext sender, KeyEventArgs e)
        {
        }

        public virtual void OnValueChanged(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnEditStarting(CellContext sender, CancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// Marks a cell that takes neither selection nor focus; the grid checks for it.
    /// </summary>
    public class Unselectable : ControllerBase
    {
        public static readonly Unselectable Default = new Unselectable();
    }

    /// <summary>
    /// The grid repaints a cell whenever its value or view changes, so this marker adds nothing.
    /// </summary>
    public class MouseInvalidate : ControllerBase
    {
        public static readonly MouseInvalidate Default = new MouseInvalidate();
    }

    /// <summary>
    /// With ResizeHeight attached, dragging the cell's bottom edge sets the row height.
    /// </summary>
    public class Resizable : ControllerBase
    {
        public static readonly Resizable ResizeHeight = new Resizable();
    }
}
