// Stand-in for DbiListControl of the Dbi library: the list part of the schedule (rows as a
// tree, columns, list width), written from the calls of ScheduleActiveXCtrl.SchedulerControl.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dbi.WinControl
{
    public class DbiListControl : Control
    {
        public delegate void EventChangeEventHandler(object sender, ChangeEventArgs e);
        public delegate void EventDropListEventHandler(object sender, DropListEventArgs e);

        /// <summary>
        /// A row's Selected changed by a click in the list.
        /// </summary>
        public event EventChangeEventHandler Change;
        /// <summary>
        /// Something was dropped on a row in the list.
        /// </summary>
        public event EventDropListEventHandler DropList;

        private readonly NodeItemCollection m_Items;
        private readonly ColumnItemCollection m_Columns = new ColumnItemCollection();
        private int m_nListWidth = 200;

        public DbiListControl()
        {
            m_Items = new NodeItemCollection(null, this);
            m_Columns.m_Changed = ContentChanged;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        /// <summary>
        /// The top level rows.
        /// </summary>
        public NodeItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// The top level nodes, the same as Items.
        /// </summary>
        public NodeItemCollection Nodes
        {
            get { return m_Items; }
        }

        public ColumnItemCollection Columns
        {
            get { return m_Columns; }
        }

        /// <summary>
        /// The width of the list part left of the schedule, in pixels.
        /// </summary>
        public int ListWidth
        {
            get { return m_nListWidth; }
            set { m_nListWidth = Math.Max(0, value); ContentChanged(); }
        }

        public Font ListFont { get; set; }

        /// <summary>
        /// Called on every change of rows, bars or layout: repaints.
        /// </summary>
        internal virtual void ContentChanged()
        {
            Invalidate();
        }

        protected void OnChange(ChangeEventArgs e)
        {
            if (Change != null)
            {
                Change(this, e);
            }
        }

        protected void OnDropList(DropListEventArgs e)
        {
            if (DropList != null)
            {
                DropList(this, e);
            }
        }
    }
}
