/*
 * Provides SourceGrid cell controllers that react to edits, clicks, key presses and mouse input on
 * planning grid cells, plus the cell views some of those cells draw with. The value-change
 * controllers raise their event only for cells whose NotifySolroFenCore flag is set, so the grid
 * can change values without notifying anyone. Text cells clean up numeric input before forwarding
 * it, checkbox cells toggle on double click, and collapsed-group cells flip their row group's
 * Collapsed state and ask for a grid update. The time-scale controller remembers the cell last
 * pressed, fills it from the column's appointment menu, and writes the display name and the
 * column's time into the cell's attribute value. ReferenceControlView stores the icon rectangle
 * each time it draws, and the reference controller hit-tests mouse releases against that
 * rectangle, so a cell must be drawn before its icon can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using SolroFen;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells.Controllers;
using DevAge.Drawing;
using SourceGrid.Cells.Views;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Editors;

namespace SelleNo
{
    /// <summary>
    /// Signature shared by the value-changed events below; the CellContext identifies the grid, the
    /// cell and its current value.
    /// </summary>
    public delegate void DelegateGridDisplayItemValueChanged( CellContext sender, EventArgs e);

    #region String and integer ValueChanged

    /// <summary>
    /// Controller for text cells that strips characters not allowed by the column's INT or DOUBLE
    /// type before telling subscribers about the change.
    /// </summary>
    public class EventOverloadsTextboxCell : ControllerBase
    {
        #region Event definition
        /// <summary>
        /// Backing list for the event; null while no handler is subscribed.
        /// </summary>
        private DelegateGridDisplayItemValueChanged _valueChanged = null;

        public event DelegateGridDisplayItemValueChanged EvtDelegateGridDisplayItemValueChanged
        {
            // Subscribes without a lock. It combines the handler with a snapshot of the list and
            // stores the result only if the field still holds that snapshot, retrying otherwise. A
            // subscription made at the same time on another thread is therefore never overwritten.
            add
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;
                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Combine(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }

            // Mirrors the add accessor, retrying until the removal is applied to the list that was
            // actually current.
            remove
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;

                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Remove(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }
        }
        #endregion

        /// <summary>
        /// Runs the base handling first, then filters or forwards the change; nothing is raised
        /// when NotifySolroFenCore is false.
        /// </summary>
        public override void OnValueChanged(CellContext sender, EventArgs e)
        {
            base.OnValueChanged(sender, e);
            // These are exact type checks, so subclasses of these two cell types and any other
            // cell get only the base handling.
            if (sender.Cell.GetType() != typeof(SolroFen_GridDisplayTextCell) &&
               sender.Cell.GetType() != typeof(SolroFen_GridDisplayGroupTextCell))
            {
                return;
            }

            SolroFen_GridDisplayItem item = (SolroFen_GridDisplayItem)sender.Cell;
            // The column description is looked up by the cell's column index in the grid
            // description of the row group's handler; its attribute type decides whether filtering
            // applies.
            ColumnDescription col = item.GridCell.PidGridRow.RowGroup.Handler.GridDescription.GetColumnDescription(item.Column.Index);

            if (sender.Value != null)
            {
                // Only numeric columns are filtered; every other type is forwarded unchanged
                // below.
                if (col.PitAttributeType == PitAttributeType.INT || col.PitAttributeType == PitAttributeType.DOUBLE)
                {
                    string inputvalue = sender.Value.ToString();
                    StringBuilder sb = new StringBuilder();
                    char[] strarr = inputvalue.ToCharArray();
                    for (int i = 0; i < strarr.Length; i++)
                    {
                        // INT keeps digits only, so "12a5" becomes "125". DOUBLE also keeps
                        // punctuation such as separators and minus signs, so "1,5 kg" becomes
                        // "1,5". char.IsNumber also accepts non-ASCII numeric characters.
                        if (col.PitAttributeType == PitAttributeType.INT)
                        {
                            if (char.IsNumber(strarr[i]))
                            {
                                sb.Append(strarr[i]);
                            }
                        }
                        else
                        {
                            if (char.IsNumber(strarr[i]) || char.IsPunctuation(strarr[i]))
                            {
                                sb.Append(strarr[i]);
                            }
                        }
                    }
                    string outputvalue = sb.ToString();

                    // When filtering removed something, the cleaned text is written back and this
                    // pass ends without notifying. A value is forwarded only when filtering leaves
                    // it unchanged, or when filtering would leave nothing: for example, "abc" in
                    // an INT column keeps its original text and is forwarded as is.
                    if (!string.IsNullOrEmpty(outputvalue) && outputvalue != sender.Value.ToString())
                    {
                        sender.Value = outputvalue;
                        return;
                    }
                    else
                    {
                        if (item.NotifySolroFenCore)
                        {
                            if (_valueChanged != null)
                            {
                                _valueChanged(sender, e);
                            }
                        }
                    }
                }
                else
                {
                    // Non-numeric columns are forwarded without any filtering.
                    if (item.NotifySolroFenCore)
                    {
                        if (_valueChanged != null)
                        {
                            _valueChanged(sender, e);
                        }
                    }
                }
            }
            else
            {
                // A null value, such as a cleared cell, is forwarded without filtering.
                if (item.NotifySolroFenCore)
                {
                    if (_valueChanged != null)
                    {
                        _valueChanged(sender, e);
                    }
                }

            }
        }
    }
    #endregion

    #region SelectRow ValueChanged
    /// <summary>
    /// Controller for selection cells that forwards every value change to subscribers, gated only
    /// by NotifySolroFenCore.
    /// </summary>
    public class EventOverloadsComboboxCell : ControllerBase
    {
        #region Event definition
        /// <summary>
        /// Uses the same lock-free subscriber list pattern as the text controller.
        /// </summary>
        private DelegateGridDisplayItemValueChanged _valueChanged = null;

        public event DelegateGridDisplayItemValueChanged EvtDelegateGridDisplayItemValueChanged
        {
            add
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;
                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Combine(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }

            remove
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;

                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Remove(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }
        }
        #endregion

        /// <summary>
        /// There is no type check here: whatever cell uses this controller is cast to
        /// SolroFen_GridDisplayItem.
        /// </summary>
        public override void OnValueChanged(CellContext sender, EventArgs e)
        {
            base.OnValueChanged(sender, e);

            SolroFen_GridDisplayItem item = (SolroFen_GridDisplayItem)sender.Cell;
            if (item.NotifySolroFenCore)
            {
                if (_valueChanged != null)
                {
                    _valueChanged(sender, e);
                }
            }
        }
    }
    #endregion

    #region CheckBox ValueChanged
    /// <summary>
    /// Controller for checkbox cells that toggles the boolean value on double click and then
    /// notifies subscribers.
    /// </summary>
    public class EventOverloadsCheckboxCell : ControllerBase
    {
        #region Event definition
        /// <summary>
        /// Lock-free subscriber list, as in the text controller.
        /// </summary>
        private DelegateGridDisplayItemValueChanged _valueChanged = null;

        public event DelegateGridDisplayItemValueChanged EvtDelegateGridDisplayItemValueChanged
        {
            add
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;
                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Combine(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }

            remove
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;

                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Remove(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }
        }
        #endregion

        public override void OnDoubleClick(CellContext sender, EventArgs e)
        {
            base.OnDoubleClick(sender, e);

            // The value is unboxed as bool, so the cell must hold a boolean; false becomes true
            // and true becomes false.
            if (!(bool)sender.Value)
            {
                sender.Value = true;
            }
            else
            {
                sender.Value = false;
            }
            // Subscribers are notified after the toggle, so they see the new value.
            SolroFen_GridDisplayItem item = (SolroFen_GridDisplayItem)sender.Cell;
            if (item.NotifySolroFenCore)
            {
                if (_valueChanged != null)
                {
                    _valueChanged(sender, e);
                }
            }
        }
    }
    #endregion

    #region ColapsedGroupCell
    /// <summary>
    /// Controller for cells of collapsible group rows. A click on the first cell of the row flips
    /// the group's collapsed state and asks subscribers to rebuild the grid.
    /// </summary>
    public class EventOverloadsColapsedGroupCell : ControllerBase
    {
        #region Event definition
        /// <summary>
        /// Subscribers to the grid update request; the event is raised with no arguments.
        /// </summary>
        private DelegateUpdateGridNew _updateGrid = null;

        public event DelegateUpdateGridNew EvtDelegateUpdateGrid
        {
            add
            {
                DelegateUpdateGridNew original;
                DelegateUpdateGridNew prevValue;
                do
                {
                    original = _updateGrid;
                    DelegateUpdateGridNew combined = (DelegateUpdateGridNew)System.Delegate.Combine(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _updateGrid, combined, original);
                }
                while (prevValue != original);
            }

            remove
            {
                DelegateUpdateGridNew original;
                DelegateUpdateGridNew prevValue;

                do
                {
                    original = _updateGrid;
                    DelegateUpdateGridNew combined = (DelegateUpdateGridNew)System.Delegate.Remove(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _updateGrid, combined, original);
                }
                while (prevValue != original);
            }
        }
        #endregion

        public override void OnClick(CellContext sender, EventArgs e)
        {
            base.OnDoubleClick(sender, e);

            // Clicks that carry no cell are ignored.
            if (sender.Cell == null)
            {
                return;
            }
            SolroFen_GridDisplayGroupCellCollapsed cell = (SolroFen_GridDisplayGroupCellCollapsed)sender.Cell;
            // Only the first cell in the row's cell list acts as the toggle; clicks on the other
            // cells of a group row change nothing.
            if (cell.GridCell.PidGridRow.CellList.IndexOf(cell.GridCell) == 0)
            {
                cell.GridCell.PidGridRow.RowGroup.Collapsed = !cell.GridCell.PidGridRow.RowGroup.Collapsed;

                // The row group's state has already been flipped at this point, so the update
                // works from the new collapsed state.
                if( _updateGrid != null )
                {
                    _updateGrid();
                }
            }
        }
    }
    #endregion

    #region ReferenceCell

    /// <summary>
    /// Signature for reference-icon clicks; the mouse arguments carry the release position.
    /// </summary>
    public delegate void DelegateReferenceCellClicked(CellContext sender, MouseEventArgs e);

    /// <summary>
    /// Controller that raises EvtOpenSelectDialog when the mouse is released over the reference
    /// icon of a ReferenceControlView cell.
    /// </summary>
    public class EventOverloadsReferenceCell : ControllerBase
    {
        #region Event definition
        /// <summary>
        /// Lock-free subscriber list, as in the text controller.
        /// </summary>
        private DelegateReferenceCellClicked _openSelectDialog = null;

        public event DelegateReferenceCellClicked EvtOpenSelectDialog
        {
            add
            {
                DelegateReferenceCellClicked original;
                DelegateReferenceCellClicked prevValue;
                do
                {
                    original = _openSelectDialog;
                    DelegateReferenceCellClicked combined = (DelegateReferenceCellClicked)System.Delegate.Combine(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _openSelectDialog, combined, original);
                }
                while (prevValue != original);
            }

            remove
            {
                DelegateReferenceCellClicked original;
                DelegateReferenceCellClicked prevValue;

                do
                {
                    original = _openSelectDialog;
                    DelegateReferenceCellClicked combined = (DelegateReferenceCellClicked)System.Delegate.Remove(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _openSelectDialog, combined, original);
                }
                while (prevValue != original);
            }
        }
        #endregion
       
        public override void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
            // The view type is checked exactly; cells drawn by any other view never open the
            // dialog.
            if (sender.Cell.View.GetType() == typeof(ReferenceControlView))
            {
                ReferenceControlView v = (ReferenceControlView)sender.Cell.View;
                // This is the rectangle stored by the view's last draw. Before any draw it is all
                // zeros, and the strict comparisons below can then never match.
                System.Drawing.RectangleF rect = v.GetReferenceRect;
                // The strict comparisons exclude the border: with X = 79 and Width = 20, only e.X
                // from 80 to 98 counts as a hit.
                if (e.X > rect.X && e.X < rect.X + rect.Width &&
                    e.Y > rect.Y && e.Y < rect.Y + rect.Height)
                {
                    if (_openSelectDialog != null)
                    {
                        _openSelectDialog(sender, e);
                    }
                }
            }
        }
    }
    #endregion

    #region Timescale
    /// <summary>
    /// Controller for time-scale cells. A right click opens the column's appointment menu, a plain
    /// click fills an empty cell with the default appointment, and a double click on a cell not yet
    /// stored resets it. Value changes are copied into the cell's attribute value together with the
    /// column's time.
    /// </summary>
    public class EventOverloadsTimeScaleCell : ControllerBase
    {
        /// <summary>
        /// Column whose AppointItemContextMenu supplies the menu entries and default colours.
        /// </summary>
        private ColumnDescription _columnDesc = null;
        /// <summary>
        /// Cell under the last accepted mouse down. Menu and double-click actions act on this cell
        /// rather than on the event's sender, so they depend on a mouse down having happened first.
        /// </summary>
        private SourceGrid.Cells.Cell _Cell;
        /// <summary>
        /// One menu per controller, built once in the constructor and shown for whichever cell was
        /// pressed.
        /// </summary>
        private ContextMenu menu = new ContextMenu();
        /// <summary>
        /// When true, all mouse and menu actions do nothing.
        /// </summary>
        private bool _disabled;
        /// <summary>
        /// Taken from the column's Readonly flag. When set, empty cells ignore the mouse, plain
        /// clicks never fill a cell, and the menu has no ID -1 entry.
        /// </summary>
        private bool _ModifyOnly;
        /// <summary>
        /// True while Ctrl is held, as tracked by OnKeyDown and OnKeyUp; it suppresses the reset on
        /// double click.
        /// </summary>
        private bool _control = false;
        /// <summary>
        /// Set by a double click so that the next plain mouse down only resets the flag instead of
        /// filling the cell.
        /// </summary>
        private bool _DoubleClicked = false;

        #region Event definition
        /// <summary>
        /// Lock-free subscriber list, as in the text controller.
        /// </summary>
        private DelegateGridDisplayItemValueChanged _valueChanged = null;

        public event DelegateGridDisplayItemValueChanged EvtDelegateGridDisplayItemValueChanged
        {
            add
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;
                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Combine(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }

            remove
            {
                DelegateGridDisplayItemValueChanged original;
                DelegateGridDisplayItemValueChanged prevValue;

                do
                {
                    original = _valueChanged;
                    DelegateGridDisplayItemValueChanged combined = (DelegateGridDisplayItemValueChanged)System.Delegate.Remove(original, value);
                    prevValue = System.Threading.Interlocked.CompareExchange(ref _valueChanged, combined, original);
                }
                while (prevValue != original);
            }
        }
        #endregion

        /// <summary>
        /// Builds the context menu with one entry per appointment item, each carrying its ID. For
        /// writable columns with at least one item, a final entry with ID -1 is added, which
        /// m_ItemClicked handles specially. With no AppointItemContextMenu the menu stays empty.
        /// </summary>
        public EventOverloadsTimeScaleCell(ColumnDescription cd, bool disabled)
        {
            _ModifyOnly = cd.Readonly;
            _columnDesc = cd;
            _disabled = disabled;
            if (_columnDesc.AppointItemContextMenu != null)
            {
                for (int i = 0; i < _columnDesc.AppointItemContextMenu.Length; i++)
                {
                    SolroFen_MenuItem item = new SolroFen_MenuItem(_columnDesc.AppointItemContextMenu[i].DisplayName);
                    item.ID = _columnDesc.AppointItemContextMenu[i].ID;
                    item.ItemClicked += new SolroFen_MenuItem.ItemClickedHandler(this.m_ItemClicked);
                    this.menu.MenuItems.Add(item);
                }
                if ((!this._ModifyOnly) && (this._columnDesc.AppointItemContextMenu.Length > 0))
                {
                    SolroFen_MenuItem removeItem = new SolroFen_MenuItem("Entfernen");
                    removeItem.ID = -1;
                    removeItem.ItemClicked += new SolroFen_MenuItem.ItemClickedHandler(this.m_ItemClicked);
                    this.menu.MenuItems.Add(removeItem);
                }
            }
        }
        /// <summary>
        /// Handles a menu choice by ID for the cell last pressed. Plain calendar cells get the
        /// matching item's colour and text; group calendar cells get the item's name and the
        /// column's time written straight into their attribute value.
        /// </summary>
        private void m_ItemClicked(int id)
        {
            if (this._disabled)
            {
                return;
            }
            if (this._Cell.GetType() != typeof(SolroFen_GridDisplayGroupCalandarItemCell))
            {
                AppointmentContextMenuItem item;
                // ID -1 builds a blank item that carries only the column's default background
                // colour and applies it to the cell.
                if (id == -1)
                {
                    item = new AppointmentContextMenuItem();
                    item.ID = -1;
                    item.BackColor = this._columnDesc.DefaultDataItemView.BackColor;
                    this.ChangeValueAndCell(item);
                }
                // Every item whose ID matches is applied in turn, so with duplicate IDs the last
                // one wins.
                foreach (AppointmentContextMenuItem menuItem in this._columnDesc.AppointItemContextMenu)
                {
                    if (menuItem.ID == id)
                    {
                        this.ChangeValueAndCell(menuItem);
                    }
                }
            }
            else
            {
                SolroFen_GridDisplayGroupCalandarItemCell cell = (SolroFen_GridDisplayGroupCalandarItemCell)this._Cell;
                string displayname = "";
                // The last matching item's Item text becomes the display name; an ID that matches
                // nothing leaves the name empty.
                foreach (AppointmentContextMenuItem menuItem in this._columnDesc.AppointItemContextMenu)
                {
                    if (menuItem.ID == id)
                    {
                        displayname = menuItem.Item;
                    }
                }
                // Time-scale columns follow the object columns, so subtracting their count gives
                // the position in _DateTimeList; for example, column 5 with 3 object columns reads
                // entry 2.
                int index = cell.Column.Index - cell.GridCell.PidGridRow.RowGroup.Handler.GridDescription.ObjectColumnDescriptionList.Count;
                DateTime time = cell.GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList[index];
                cell.GridCell.Value.DisplayName = displayname;
                cell.GridCell.Value.Value = time.ToString();

                if (cell.NotifySolroFenCore)
                {
                    if (this._valueChanged != null)
                    {
                        // This path writes the attribute value directly instead of the cell value,
                        // so the event is raised here with a context that holds only the
                        // remembered cell.
                        CellContext context = new CellContext();
                        context.Cell = this._Cell;

                        this._valueChanged(context, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Applies an appointment item to the remembered cell only when it is exactly a plain
        /// calendar cell; any other cell type is left untouched.
        /// </summary>
        private void ChangeValueAndCell(AppointmentContextMenuItem menuItem)
        {
            if (this._disabled)
            {
                return;
            }
            if (this._Cell.GetType() == typeof(SolroFen_GridDisplayCalandarItemCell))
            {
                SolroFen_GridDisplayCalandarItemCell cell = (SolroFen_GridDisplayCalandarItemCell)this._Cell;
                Cell view = (Cell)this._Cell.View;
                // An overloaded cell shows its overload colour and value instead of the chosen
                // item.
                if (cell.IsOverloadedView)
                {
                    view.BackColor = cell.OverloadView.BackColor;
                    this._Cell.View = view;
                    this._Cell.Value = cell.OverloadView.Value;
                }
                else
                {
                    view.BackColor = menuItem.BackColor;
                    this._Cell.View = view;
                    this._Cell.Value = menuItem.Item;
                }
            }
        }

        /// <summary>
        /// Records the pressed cell for later menu and double-click actions, then either shows the
        /// menu or fills an empty cell.
        /// </summary>
        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            if (this._disabled)
            {
                return;
            }
            this._Cell = (SourceGrid.Cells.Cell)sender.Cell;
            // Read-only columns ignore presses on empty or blank cells, so those cells never get a
            // menu either.
            if (this._ModifyOnly && ((this._Cell.Value == null) || (this._Cell.Value.ToString().Trim() == "")))
            {
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                // The menu opens at the pointer position on the grid control.
                this.menu.Show(sender.Grid, new System.Drawing.Point(e.X, e.Y));
            }
            else
            {
                if (!this._ModifyOnly)
                {
                    bool disabled = false;
                    // Group calendar cells are never filled by a click.
                    if (sender.Cell.GetType() == typeof(SolroFen_GridDisplayGroupCalandarItemCell))
                    {
                        disabled = true;
                    }
                    if ((this._disabled == false) && (disabled == false))
                    {
                        // The first press after a double click only clears the flag.
                        if (this._DoubleClicked)
                        {
                            this._DoubleClicked = false;
                        }
                        else
                        {
                            // Only empty cells in columns with menu items are filled: the first
                            // item marked IsDefault wins, otherwise the first item is used. The
                            // value is cast to string, so this path expects a string or null
                            // value.
                            if (string.IsNullOrEmpty((string)sender.Value) && ((this._columnDesc.AppointItemContextMenu != null) && (this._columnDesc.AppointItemContextMenu.Length > 0)))
                            {
                                foreach (AppointmentContextMenuItem item in this._columnDesc.AppointItemContextMenu)
                                {
                                    if (item.IsDefault)
                                    {
                                        this.ChangeValueAndCell(item);
                                        return;
                                    }
                                }
                                this.ChangeValueAndCell(this._columnDesc.AppointItemContextMenu[0]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left empty so the base click handling does not run for time-scale cells.
        /// </summary>
        public override void OnClick(CellContext sender, EventArgs e)
        {
        }

        /// <summary>
        /// Without Ctrl, a double click on a plain calendar cell whose value is not yet in the
        /// database resets it through the ID -1 menu path. The flag is set afterwards so the
        /// following press does not refill the cell; with Ctrl held, only the flag is set.
        /// </summary>
        public override void OnDoubleClick(CellContext sender, EventArgs e)
        {
            if (!_disabled)
            {
                if (!_control)
                {
                    if (sender.Cell.GetType() != typeof(SolroFen_GridDisplayCalandarItemCell))
                    {
                        return;
                    }
                    SolroFen_GridDisplayCalandarItemCell cell = (SolroFen_GridDisplayCalandarItemCell)sender.Cell;
                    PitAttributeValue val = cell.GridCell.Value;
                    if (!val.IsInDB)
                    {
                        // This acts on the cell remembered by OnMouseDown, not on sender.
                        m_ItemClicked(-1);
                    }
                }
                _DoubleClicked = true;
            }
        }

        /// <summary>
        /// Marks Ctrl as held when a key goes down with the Control modifier.
        /// </summary>
        public override void OnKeyDown(CellContext sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);

            if (e.Control)
            {
                _control = true;
            }
        }
        /// <summary>
        /// Any key release clears the Ctrl flag, even while Ctrl itself is still down.
        /// </summary>
        public override void OnKeyUp(CellContext sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
            _control = false;
        }

        /// <summary>
        /// Copies the new cell value into the cell's attribute value: the text becomes DisplayName
        /// and the column's time becomes Value.
        /// </summary>
        public override void OnValueChanged(CellContext sender, EventArgs e)
        {
            base.OnValueChanged(sender, e);


            if (sender.Cell.GetType() != typeof(SolroFen_GridDisplayCalandarItemCell) &&
                sender.Cell.GetType() != typeof(SolroFen_GridDisplayGroupCalandarItemCell))
            {
                return;
            }

            SolroFen_GridDisplayItem item = (SolroFen_GridDisplayItem)sender.Cell;
            // Uses the same column-to-time mapping as m_ItemClicked, but bounds-checked. An index
            // outside _DateTimeList leaves the default DateTime, so Value then holds the string
            // form of DateTime.MinValue.
            int index = item.Column.Index - item.GridCell.PidGridRow.RowGroup.Handler.GridDescription.ObjectColumnDescriptionList.Count;
            DateTime time = new DateTime();
            if (index >= 0 && index < item.GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList.Count)
            {
                 time = item.GridCell.PidGridRow.RowGroup.Handler.GridDescription.TimeScale._DateTimeList[index];

            }
            // Null values are stored as an empty display name.
            item.GridCell.Value.DisplayName = (sender.Value != null ? sender.Value.ToString() : "");
            // DateTime.ToString uses the current culture's format.
            item.GridCell.Value.Value = time.ToString();

            if (item.NotifySolroFenCore)
            {
                if (_valueChanged != null)
                {
                    _valueChanged(sender, e);
                }
            }
        }
    }
    #endregion

    #region Cellviews
    /// <summary>
    /// Cell view that draws the text, truncated with "..." when too wide, next to a reference icon
    /// in a 22-unit strip at the right edge. It records that strip for EventOverloadsReferenceCell
    /// to hit-test.
    /// </summary>
    public class ReferenceControlView : Cell
    {
        public RectangleF GetReferenceRect { get; set; }
        
        protected override void OnDrawContent(GraphicsCache graphics, RectangleF area)
        {
            DrawRefControl(graphics, area);
        }


        /// <summary>
        /// Layout example: for an area at X = 0 with Width = 100, the text area is 78 wide and the
        /// icon strip starts at X = 79, is 20 wide, and is inset by 1 at top and bottom.
        /// </summary>
        private void DrawRefControl(GraphicsCache graphics, RectangleF area)
        {
            float width = 22;
            float space = 1f;

            System.Drawing.Image img = Properties.Resources.reference;

            RectangleF rectArea = new RectangleF(area.X, area.Y, area.Width - width, area.Height);
            RectangleF rectRef = new RectangleF(area.X + area.Width - width + space, area.Y + space, width - 2 * space, area.Height - 2 * space);

            // The icon is centred vertically and aligned to the strip's right edge, with a
            // separator line along the strip's left edge.
            int localy = (int)(rectRef.Y + (rectRef.Height / 2 - img.Height / 2));
            int localx = (int)(rectRef.X + rectRef.Width - img.Width);

            graphics.Graphics.DrawImageUnscaled(img, localx, localy);
            graphics.Graphics.DrawLine(System.Drawing.Pens.Gainsboro,
                new System.Drawing.PointF(rectRef.X, rectRef.Y),
                new System.Drawing.PointF(rectRef.X, rectRef.Y + rectRef.Height));

            // The full text's height is used for vertical centring below, even when the text is
            // truncated.
            System.Drawing.SizeF size = graphics.Graphics.MeasureString(ElementText.Value, ElementText.Font);
            System.Drawing.SizeF size2 = graphics.Graphics.MeasureString("...", ElementText.Font);

            string buildstr = ElementText.Value;
            if (size.Width > rectArea.Width)
            {
                StringBuilder sb = new StringBuilder();

                // A character is added only while the prefix with it plus "..." still fits, so
                // the truncated text always ends in "..." and stays narrower than the text area.
                foreach (char c in buildstr)
                {
                    string testStr = sb.ToString() + c;
                    testStr += "...";

                    if (graphics.Graphics.MeasureString(testStr, ElementText.Font).Width < rectArea.Width)
                    {
                        sb.Append(c);
                    }
                    else
                    {
                        break;
                    }
                }

                buildstr = sb.ToString() + "...";
            }

            float textLeftStart = 0f;
            float textUpStart = 0f;

            float halfTextYSize = size.Height / 2;

            // The text starts half a unit from the left edge and is centred on the area's vertical
            // middle.
            textLeftStart = area.X + 0.5f;
            textUpStart = area.Y + (area.Height / 2 - halfTextYSize);

            graphics.Graphics.DrawString(buildstr,
                ElementText.Font,
                graphics.BrushsCache.GetBrush(ElementText.ForeColor),
                textLeftStart,
                textUpStart);

            // Stored on every draw, so hit tests use the latest layout after a resize.
            GetReferenceRect = rectRef;
            img.Dispose();
        }
    }

    /// <summary>
    /// Cell view that shows the No image for the text "False", the Yes image for "True", and
    /// nothing for any other text.
    /// </summary>
    public class CheckboxControlView : Cell
    {
        public RectangleF GetReferenceRect { get; set; }

        protected override void OnDrawContent(GraphicsCache graphics, RectangleF area)
        {
            DrawCheckboxControl(graphics, area);
        }

        private void DrawCheckboxControl( GraphicsCache graphics, RectangleF area )
        {
            System.Drawing.Image imgYes = Properties.Resources.Yes;
            System.Drawing.Image imgNo = Properties.Resources.No;
            // Both images are centred using the Yes image's size; for example, area X = 10, Width
            // = 40 and a 16-wide image give localx = 30 - 8 = 22.
            int localy = (int)(area.Y + area.Height / 2) - imgYes.Height / 2;
            int localx = (int)(area.X + area.Width / 2) - imgYes.Width / 2;

            if (ElementText.Value == "False")
            {
                graphics.Graphics.DrawImageUnscaled(imgNo, localx, localy);
            }
            else if(ElementText.Value == "True")
            {
                graphics.Graphics.DrawImageUnscaled(imgYes, localx, localy);
            }
            imgYes.Dispose();
            imgNo.Dispose();
        }
    }

    /// <summary>
    /// Cell view for group headers: "True" shows the open image, "False" the close image, and any
    /// other text shows nothing.
    /// </summary>
    public class GroupHeaderControlView : Cell
    {
        public RectangleF GetReferenceRect { get; set; }

        protected override void OnDrawContent(GraphicsCache graphics, RectangleF area)
        {
            DrawGroupheaderControl(graphics, area);
        }
        private void DrawGroupheaderControl(GraphicsCache graphics, RectangleF area)
        {
            System.Drawing.Image imgYes = Properties.Resources.open;
            System.Drawing.Image imgNo = Properties.Resources.close;
            // Centred as in CheckboxControlView, using the open image's size for both images.
            int localy = (int)(area.Y + area.Height / 2) - imgYes.Height / 2;
            int localx = (int)(area.X + area.Width / 2) - imgYes.Width / 2;

            if (ElementText.Value == "False")
            {
                graphics.Graphics.DrawImageUnscaled(imgNo, localx, localy);
            }
            else if(ElementText.Value == "True")
            {
                graphics.Graphics.DrawImageUnscaled(imgYes, localx, localy);
            }
            imgYes.Dispose();
            imgNo.Dispose();
        }
    }
    #endregion
}
