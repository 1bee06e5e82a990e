// Stand-in for SourceGrid's cell editors (SourceGrid.Cells.Editors): a WinForms control the grid lays
// over the cell while editing; Enter or leaving the control commits, Esc cancels. Written from the
// callers in 008_SelleNo.
using System;
using System.Collections;
using System.Windows.Forms;
using DevAge.Windows.Forms;
using SourceGrid.Utils;

namespace SourceGrid.Cells.Editors
{
    public abstract class EditorBase
    {
        private GridVirtual _grid;

        protected EditorBase(Type valueType)
        {
            ValueType = valueType;
            EnableEdit = true;
        }

        /// <summary>
        /// Type the edited value is converted to before it is written to the cell.
        /// </summary>
        public Type ValueType { get; private set; }

        public EditableMode EditableMode { get; set; }

        /// <summary>
        /// False keeps the editor attached but never starts it.
        /// </summary>
        public bool EnableEdit { get; set; }

        internal abstract Control EditingControl { get; }

        internal abstract void SetEditValue(object value);

        internal abstract object GetEditValue();

        /// <summary>
        /// Called by the grid when editing starts; the control events are wired once.
        /// </summary>
        internal void Attach(GridVirtual grid)
        {
            if (_grid == null)
            {
                EditingControl.KeyDown += Control_KeyDown;
                EditingControl.Leave += Control_Leave;
            }
            _grid = grid;
        }

        protected void Commit()
        {
            if (_grid != null)
                _grid.EndEditLater(this, false);
        }

        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            bool multiline = EditingControl is System.Windows.Forms.TextBox && ((System.Windows.Forms.TextBox)EditingControl).Multiline;
            if (e.KeyCode == Keys.Escape || (e.KeyCode == Keys.Enter && (!multiline || e.Control)))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                _grid.EndEditLater(this, e.KeyCode == Keys.Escape);
            }
        }

        private void Control_Leave(object sender, EventArgs e)
        {
            Commit();
        }

        /// <summary>
        /// The typed value converted to ValueType; an unconvertible text keeps the old value.
        /// </summary>
        protected object ConvertValue(object value, object oldValue)
        {
            try
            {
                return SourceGridConvert.To(value, ValueType);
            }
            catch (Exception)
            {
                return oldValue;
            }
        }

        internal object GetValue(object oldValue)
        {
            return ConvertValue(GetEditValue(), oldValue);
        }
    }

    public class TextBox : EditorBase
    {
        private readonly DevAgeTextBox _control = new DevAgeTextBox();

        public TextBox(Type type)
            : base(type)
        {
            _control.BorderStyle = BorderStyle.None;
        }

        public DevAgeTextBox Control { get { return _control; } }

        internal override System.Windows.Forms.Control EditingControl { get { return _control; } }

        internal override void SetEditValue(object value)
        {
            // A multiline box takes Enter as a new line; Ctrl+Enter or leaving it commits.
            _control.AcceptsReturn = _control.Multiline;
            _control.Value = value;
            _control.SelectAll();
        }

        internal override object GetEditValue()
        {
            return _control.Value;
        }
    }

    public class ComboBox : EditorBase
    {
        private readonly System.Windows.Forms.ComboBox _control = new System.Windows.Forms.ComboBox();
        private readonly bool _limitToList;
        private object _startValue;

        /// <summary>
        /// limitToList: only the items can be chosen; otherwise any text can be typed.
        /// </summary>
        public ComboBox(Type type, ICollection standardValues, bool limitToList)
            : base(type)
        {
            _limitToList = limitToList;
            _control.DropDownStyle = limitToList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            if (standardValues != null)
            {
                foreach (object item in standardValues)
                    _control.Items.Add(item);
            }
            _control.SelectionChangeCommitted += delegate { Commit(); };
        }

        internal override System.Windows.Forms.Control EditingControl { get { return _control; } }

        internal override void SetEditValue(object value)
        {
            _startValue = value;
            string text = value == null ? "" : value.ToString();
            int index = _control.FindStringExact(text);
            if (_limitToList)
                _control.SelectedIndex = index;
            else
                _control.Text = text;
        }

        internal override object GetEditValue()
        {
            // Nothing picked from the list keeps the value the edit started with.
            if (_limitToList)
                return _control.SelectedItem != null ? _control.SelectedItem : _startValue;
            return _control.Text;
        }
    }

    public class DateTimePicker : EditorBase
    {
        private readonly System.Windows.Forms.DateTimePicker _control = new System.Windows.Forms.DateTimePicker();

        public DateTimePicker()
            : base(typeof(DateTime))
        {
            _control.Format = DateTimePickerFormat.Short;
        }

        internal override System.Windows.Forms.Control EditingControl { get { return _control; } }

        internal override void SetEditValue(object value)
        {
            DateTime date;
            if (value is DateTime)
                _control.Value = (DateTime)value;
            else if (value != null && DateTime.TryParse(value.ToString(), out date))
                _control.Value = date;
            else
                _control.Value = DateTime.Today;
        }

        internal override object GetEditValue()
        {
            return _control.Value;
        }
    }
}
