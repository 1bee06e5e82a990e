/*
 * Computes a week number and the year it belongs to, using the current culture's week rule and
 * first weekday.
 */
using System;
using System.Globalization;

namespace SelleNo
{
    public class CalendarWeek
    {

        public int Year;
        public int Week;

        public CalendarWeek(int year, int week)
        {
            this.Year = year;
            this.Week = week;
        }

        public static CalendarWeek GetCalendarWeek(DateTime date)
        {
            CultureInfo ci = CultureInfo.CurrentCulture;
            System.Globalization.Calendar cal = ci.Calendar;
            int calWeek = cal.GetWeekOfYear(date, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
            // A week above 52 becomes week 1 when the date seven days later falls in week 2. The
            // date moves by those seven days either way, so the year below comes from the later
            // date.
            if (calWeek > 52)
            {
                date = date.AddDays(7);
                int nextWeek = cal.GetWeekOfYear(date, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
                if (nextWeek == 2)
                    calWeek = 1;
            }
            int year = date.Year;
            if (calWeek == 1 && date.Month == 12)
                year += 1;
            // A January date still in week 52 or 53 belongs to the previous year.
            if (calWeek >= 52 && date.Month == 1)
                year -= 1;
            return new CalendarWeek(year, calWeek);
        }

        public static int GetWeeksOfYear(DateTime dt)
        {
            // Week number of 28 December, which always lies in the year's last week, under the
            // same rules.
            return GetCalendarWeek(new DateTime(dt.Year, 12, 28)).Week;
        }

    }
}
