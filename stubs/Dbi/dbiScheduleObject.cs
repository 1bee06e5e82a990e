// Stand-in for dbiScheduleObject of the Dbi library: one timeline of a schedule (range, time
// type, ruler settings and colours), written from the calls of
// ScheduleActiveXCtrl.SchedulerControl.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Dbi.WinControl.Schedule
{
    public class dbiScheduleObject : Component
    {
        /// <summary>
        /// The numbers follow DayOfWeek: Sunday is 0.
        /// </summary>
        public enum enumFirstDayOfWeek
        {
        }

        /// <summary>
        /// Where the labels of the ruler's lower line stand: centred in their unit, or at its
        /// left edge.
        /// </summary>
        public enum enumRulerAlign
        {
            enumRulerAlign_HourCenter,
            enumRulerAlign_Day,
        }

        /// <summary>
        /// First_Short: only the first letter of a month name is shown.
        /// </summary>
        public enum enumMonthFormat
        {
            enumMonthFormat_First_Short = 1,
        }

        /// <summary>
        /// How the year stands beside a month name: not at all, or with two digits.
        /// </summary>
        public enum enumYearFormat
        {
            enumYearFormat_None,
            enumYearFormat_Short,
        }

        internal dbiSchedule m_Schedule;
        private DateTime m_Start;
        private DateTime m_End;
        private enumTimeType m_TimeType;
        private readonly ScheduleBarCollection m_ScheduleBars = new ScheduleBarCollection();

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

        public enumTimeType TimeType
        {
            get { return m_TimeType; }
            set { m_TimeType = value; Changed(); }
        }

        /// <summary>
        /// Time lines and ruler labels stand every this many units.
        /// </summary>
        public int TimeLineBreak { get; set; } = 1;
        public int TimeLineStart { get; set; }
        /// <summary>
        /// Small ruler ticks per unit.
        /// </summary>
        public int RulerDivisions { get; set; } = 1;
        public string DateFormat { get; set; } = "d";
        public string TimeFormat { get; set; } = "H";
        public bool DisplayTimeLines { get; set; } = true;
        public bool RulerThreeD { get; set; }
        public enumFirstDayOfWeek FirstDayOfWeek { get; set; } = (enumFirstDayOfWeek)DayOfWeek.Monday;
        public enumYearFormat YearFormat { get; set; }
        public enumMonthFormat MonthFormat { get; set; }
        public enumRulerAlign RulerAlign { get; set; }
        public Color WeekendColor { get; set; }
        public Color AltColorEven { get; set; }
        public Color AltColorOdd { get; set; }
        public Color HeaderColor { get; set; }
        public Color RulerBackColor { get; set; }
        public Color RulerBackColorTo { get; set; }
        public Color RulerForeColor { get; set; }
        public Color RulerLineColor { get; set; }
        public Color ScheduleLineColor { get; set; }
        public Color TimeBarDateColor { get; set; }
        public Color TimeLineColor { get; set; }
        public Color BackColor { get; set; }
        public Font RulerFont { get; set; }
        public string RulerTitle { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public string Name { get; set; }
        public int TabIndex { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// The timeline part of the schedule in its control's coordinates, ruler included.
        /// </summary>
        public Rectangle Area
        {
            get { return (m_Schedule != null) ? m_Schedule.ScheduleArea() : Rectangle.Empty; }
        }

        /// <summary>
        /// The bars in view, laid out as they are drawn.
        /// </summary>
        public ScheduleBarCollection ScheduleBars
        {
            get
            {
                m_ScheduleBars.Clear();
                if (m_Schedule != null)
                {
                    m_Schedule.LayoutScheduleBars(m_ScheduleBars);
                }
                return m_ScheduleBars;
            }
        }

        private void Changed()
        {
            if (m_Schedule != null)
            {
                m_Schedule.ContentChanged();
            }
        }
    }
}
