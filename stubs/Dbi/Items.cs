// Stand-in for the item classes of the Dbi scheduling library (tree nodes, schedule rows,
// time bars, bar styles, columns, colour areas, links), written from the calls of
// ScheduleActiveXCtrl.SchedulerControl.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Dbi.PIM;
using Dbi.WinControl.Schedule;

namespace Dbi.WinControl
{
    /// <summary>
    /// A node of the list's tree. New nodes are expanded.
    /// </summary>
    public class dbiNodeItem
    {
        internal dbiNodeItem m_Parent;
        internal DbiListControl m_ListControl;
        private readonly NodeItemCollection m_Items;
        private bool m_bExpanded = true;
        private int m_nHeightOffset;

        public dbiNodeItem()
        {
            m_Items = new NodeItemCollection(this, null);
        }

        public NodeItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Pixels added to the row's height.
        /// </summary>
        public int HeightOffset
        {
            get { return m_nHeightOffset; }
            set { m_nHeightOffset = value; Changed(); }
        }

        public bool IsExpanded
        {
            get { return m_bExpanded; }
        }

        public void Expand()
        {
            m_bExpanded = true;
            Changed();
        }

        public void Collapse()
        {
            m_bExpanded = false;
            Changed();
        }

        internal DbiListControl ListControl
        {
            get { return (m_Parent != null) ? m_Parent.ListControl : m_ListControl; }
        }

        internal int Level
        {
            get { return (m_Parent != null) ? m_Parent.Level + 1 : 0; }
        }

        private NodeItemCollection Siblings
        {
            get
            {
                if (m_Parent != null)
                {
                    return m_Parent.Items;
                }
                return (m_ListControl != null) ? m_ListControl.Items : null;
            }
        }

        internal void Changed()
        {
            DbiListControl list = ListControl;
            if (list != null)
            {
                list.ContentChanged();
            }
        }

        /// <summary>
        /// The next node in display order, skipping the children of collapsed nodes.
        /// </summary>
        public dbiNodeItem NextVisibleNode()
        {
            if (m_bExpanded && m_Items.Count > 0)
            {
                return m_Items[0];
            }
            for (dbiNodeItem node = this; node != null; node = node.m_Parent)
            {
                NodeItemCollection siblings = node.Siblings;
                if (siblings == null)
                {
                    return null;
                }
                int index = siblings.IndexOf(node);
                if (index + 1 < siblings.Count)
                {
                    return siblings[index + 1];
                }
            }
            return null;
        }

        /// <summary>
        /// The previous node in display order, skipping the children of collapsed nodes.
        /// </summary>
        public dbiNodeItem PrevVisibleNode()
        {
            NodeItemCollection siblings = Siblings;
            if (siblings == null)
            {
                return null;
            }
            int index = siblings.IndexOf(this);
            if (index <= 0)
            {
                return m_Parent;
            }
            dbiNodeItem node = siblings[index - 1];
            while (node.m_bExpanded && node.m_Items.Count > 0)
            {
                node = node.m_Items[node.m_Items.Count - 1];
            }
            return node;
        }
    }

    public class dbiColumnFormat
    {
        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public Color ForeColor { get; set; }
        public enumCheckBox CheckBox { get; set; }
    }

    /// <summary>
    /// A list column: the header's colours and text, and the cells' format.
    /// </summary>
    public class dbiColumnItem
    {
        private readonly dbiColumnFormat m_Format = new dbiColumnFormat();

        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public Color ForeColor { get; set; }
        public string Text { get; set; }
        public int Width { get; set; }

        public dbiColumnFormat Format
        {
            get { return m_Format; }
        }
    }
}

namespace Dbi.WinControl.Schedule
{
    /// <summary>
    /// A row of the schedule: its text in the first column and its time bars.
    /// </summary>
    public class dbiScheduleItem : dbiNodeItem
    {
        private readonly TimeBarItemCollection m_TimeBars;
        private readonly AppointmentCollection m_Appointments = new AppointmentCollection();
        private readonly CustomAreaCollection m_CustomAreas = new CustomAreaCollection();
        private string m_sText;
        private bool m_bSelected;

        public dbiScheduleItem()
        {
            m_TimeBars = new TimeBarItemCollection(this);
            m_CustomAreas.m_Changed = Changed;
        }

        public string Text
        {
            get { return m_sText; }
            set { m_sText = value; Changed(); }
        }

        public object Tag { get; set; }

        public bool Selected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; Changed(); }
        }

        public TimeBarItemCollection TimeBars
        {
            get { return m_TimeBars; }
        }

        public AppointmentCollection Appointments
        {
            get { return m_Appointments; }
        }

        /// <summary>
        /// Colour areas drawn behind this row's bars only.
        /// </summary>
        public CustomAreaCollection CustomAreas
        {
            get { return m_CustomAreas; }
        }

        /// <summary>
        /// A header row is drawn in bold.
        /// </summary>
        public bool Header { get; set; }
        public Color HorzGridColor { get; set; }
        public int HorzGridWidth { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        /// <summary>
        /// No bar of a read-only row can be created, moved or sized by the mouse.
        /// </summary>
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Above 0 the mouse cannot create more bars than this in the row.
        /// </summary>
        public int MaxTimeBars { get; set; }
        public Font Font { get; set; }
        public int ImageIndex { get; set; }
        public int SelectedImageIndex { get; set; }
    }

    /// <summary>
    /// A time bar of a row.
    /// </summary>
    public class dbiTimeBarItem
    {
        /// <summary>
        /// The horizontal place of the bar's text.
        /// </summary>
        public enum enumTextAlign
        {
            enumTextAlign_Left,
            enumTextAlign_Center,
            enumTextAlign_Right,
        }

        internal dbiScheduleItem m_Item;
        private DateTime m_Start;
        private DateTime m_End;
        private string m_sText;
        private bool m_bSelected;
        private HatchStyle m_HatchStyle;

        public DateTime Start
        {
            get { return m_Start; }
            set { m_Start = value; Changed(); }
        }

        public DateTime End
        {
            get { return m_End; }
            set { m_End = value; Changed(); }
        }

        public string Text
        {
            get { return m_sText; }
            set { m_sText = value; Changed(); }
        }

        public bool IsSelected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; Changed(); }
        }

        /// <summary>
        /// Setting a hatch makes the bar hatched in BackColorTo over BackColor.
        /// </summary>
        public HatchStyle HatchStyle
        {
            get { return m_HatchStyle; }
            set { m_HatchStyle = value; FillType = enumFillType.enumFillType_Hatch; }
        }

        public enumTextAlign TextAlign { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public Color ForeColor { get; set; }
        public enumFillType FillType { get; set; }
        public enumBorderType BorderType { get; set; }
        /// <summary>
        /// Index into the schedule's TimeBarStyles; an index without a style gives the default.
        /// </summary>
        public int Style { get; set; }
        public object Tag { get; set; }
        public bool ReadOnly { get; set; }

        private void Changed()
        {
            if (m_Item != null)
            {
                m_Item.Changed();
            }
        }
    }

    /// <summary>
    /// Height and place of the bars of one style within their row.
    /// </summary>
    public class dbiTimeBarStyle
    {
        public int BarHeight { get; set; }
        public int VerticalOffset { get; set; }
        public Point TextOffset { get; set; }
        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public Color BorderColor { get; set; }
        public Font Font { get; set; }
    }

    /// <summary>
    /// A coloured time range behind the bars, of the whole schedule or of one row.
    /// </summary>
    public class dbiCustomArea
    {
        public dbiCustomArea(DateTime start, DateTime end, Color backColor)
        {
            Start = start;
            End = end;
            BackColor = backColor;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public enumFillType FillType { get; set; }
    }

    /// <summary>
    /// A dependency from the end of one bar to the start of another. LinkType 0 is the only
    /// kind the stand-in draws and makes.
    /// </summary>
    public class dbiLinkItem
    {
        public dbiLinkItem(dbiTimeBarItem timeBarFrom, dbiTimeBarItem timeBarTo)
        {
            TimeBarFrom = timeBarFrom;
            TimeBarTo = timeBarTo;
        }

        public dbiTimeBarItem TimeBarFrom { get; private set; }
        public dbiTimeBarItem TimeBarTo { get; private set; }
        public int LinkType { get; set; }
    }

    /// <summary>
    /// A bar as drawn; Area is relative to the schedule object's Area.X.
    /// </summary>
    public class dbiScheduleBar
    {
        public dbiTimeBarItem TimeBar { get; internal set; }
        public Rectangle Area { get; internal set; }
    }
}
