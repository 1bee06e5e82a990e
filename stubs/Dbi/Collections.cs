// Stand-in for the collections of the Dbi scheduling library (items, bars, columns, styles,
// colour areas, links, schedule objects, appointments), written from the calls of
// ScheduleActiveXCtrl.SchedulerControl.
using System;
using System.Collections;
using System.Collections.Generic;

using Dbi.WinControl;
using Dbi.WinControl.Schedule;

namespace Dbi
{
    /// <summary>
    /// A list whose Add returns the new index and which tells its owner of each change.
    /// </summary>
    public class DbiCollection<T> : IEnumerable<T>
    {
        protected readonly List<T> m_List = new List<T>();
        internal Action m_Changed;

        public int Count
        {
            get { return m_List.Count; }
        }

        public T this[int index]
        {
            get { return m_List[index]; }
        }

        public int IndexOf(T item)
        {
            return m_List.IndexOf(item);
        }

        public int Add(T item)
        {
            m_List.Add(item);
            OnInsert(item);
            Changed();
            return m_List.Count - 1;
        }

        public void RemoveAt(int index)
        {
            T item = m_List[index];
            m_List.RemoveAt(index);
            OnRemove(item);
            Changed();
        }

        public void Clear()
        {
            foreach (T item in m_List)
            {
                OnRemove(item);
            }
            m_List.Clear();
            Changed();
        }

        protected virtual void OnInsert(T item)
        {
        }

        protected virtual void OnRemove(T item)
        {
        }

        protected void Changed()
        {
            if (m_Changed != null)
            {
                m_Changed();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }
}

namespace Dbi.PIM
{
    /// <summary>
    /// The appointments of a row. The stand-in makes none; the list can only be cleared.
    /// </summary>
    public class AppointmentCollection : DbiCollection<object>
    {
    }
}

namespace Dbi.WinControl
{
    /// <summary>
    /// The children of a node, or the top level nodes of a list control.
    /// </summary>
    public class NodeItemCollection : DbiCollection<dbiNodeItem>
    {
        private readonly dbiNodeItem m_Parent;
        private readonly DbiListControl m_ListControl;

        internal NodeItemCollection(dbiNodeItem parent, DbiListControl listControl)
        {
            m_Parent = parent;
            m_ListControl = listControl;
            m_Changed = (parent != null) ? (Action)parent.Changed : listControl.ContentChanged;
        }

        protected override void OnInsert(dbiNodeItem item)
        {
            item.m_Parent = m_Parent;
            item.m_ListControl = m_ListControl;
        }

        protected override void OnRemove(dbiNodeItem item)
        {
            item.m_Parent = null;
            item.m_ListControl = null;
        }
    }

    public class ColumnItemCollection : DbiCollection<dbiColumnItem>
    {
    }
}

namespace Dbi.WinControl.Schedule
{
    /// <summary>
    /// The bars of one row, or the bars found at a point.
    /// </summary>
    public class TimeBarItemCollection : DbiCollection<dbiTimeBarItem>
    {
        private readonly dbiScheduleItem m_Item;

        internal TimeBarItemCollection(dbiScheduleItem item)
        {
            m_Item = item;
            if (item != null)
            {
                m_Changed = item.Changed;
            }
        }

        protected override void OnInsert(dbiTimeBarItem item)
        {
            if (m_Item != null)
            {
                item.m_Item = m_Item;
            }
        }

        protected override void OnRemove(dbiTimeBarItem item)
        {
            if (m_Item != null && item.m_Item == m_Item)
            {
                item.m_Item = null;
            }
        }
    }

    public class TimeBarStyleCollection : DbiCollection<dbiTimeBarStyle>
    {
    }

    public class CustomAreaCollection : DbiCollection<dbiCustomArea>
    {
    }

    public class LinkItemCollection : DbiCollection<dbiLinkItem>
    {
        /// <summary>
        /// The index of the link from one bar to another, -1 when there is none.
        /// </summary>
        public int LinkIndex(dbiTimeBarItem timeBarFrom, dbiTimeBarItem timeBarTo)
        {
            return m_List.FindIndex(link => link.TimeBarFrom == timeBarFrom && link.TimeBarTo == timeBarTo);
        }
    }

    /// <summary>
    /// The schedule objects (timelines) of a schedule; the first one is shown.
    /// </summary>
    public class ScheduleObjectCollection : DbiCollection<dbiScheduleObject>
    {
        private readonly dbiSchedule m_Schedule;

        internal ScheduleObjectCollection(dbiSchedule schedule)
        {
            m_Schedule = schedule;
            m_Changed = schedule.ContentChanged;
        }

        protected override void OnInsert(dbiScheduleObject item)
        {
            item.m_Schedule = m_Schedule;
        }
    }

    /// <summary>
    /// The bars drawn in the schedule's visible part, with their areas.
    /// </summary>
    public class ScheduleBarCollection : DbiCollection<dbiScheduleBar>
    {
    }
}
