/*
 * Exercises SchedulerControl through the calls a host makes. CreateSchedule builds a fixed
 * schedule, and each test then queries or changes rows, bars, links, the visible time range, the
 * written file or the colour settings. Rows, bars and links are addressed by IntPtr keys the
 * caller chooses, and IntPtr.Zero serves as the parent of a top-level row. InitControl comes
 * first, and the date range and scale are set before any rows or bars are added. Several tests
 * cover edge cases: rekeying a bar, reading back alternate colours, scrolling to rows of unequal
 * height, and fitting a range wider than the timeline has pixels.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using ScheduleActiveXCtrl;
using Xunit;

namespace SchedulerTests
{
    public class SchedulerTests
    {
        /// <summary>
        /// Every time in these tests is an hour or day offset from this fixed Monday at midnight.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2026, 3, 2);

        /// <summary>
        /// The host's set-up: a 60 day range in hours at 100 %, one column, a parent row with two
        /// child rows, a bar on each child and a link between the bars.
        /// </summary>
        private static SchedulerControl CreateSchedule()
        {
            SchedulerControl scheduler = new SchedulerControl();
            scheduler.InitControl();
            scheduler.SetDateStart(Monday);
            scheduler.SetDateEnd(Monday.AddDays(60));
            // Time type 0 is the hour scale, which SetView later confirms by reporting 0 for a
            // range measured in hours.
            scheduler.SetTimeType(0);
            scheduler.SetSchedulerSize(SizeType.e_100Prc);
            scheduler.AddColumn("Maschine", 150);
            // Row key 1 has IntPtr.Zero as its parent and so is top-level; rows 11 and 12 name it
            // as their parent.
            scheduler.AddItem("Halle 1", (IntPtr)1, IntPtr.Zero);
            scheduler.AddItem("Presse 1", (IntPtr)11, (IntPtr)1);
            scheduler.AddItem("Presse 2", (IntPtr)12, (IntPtr)1);
            // Bar 101 spans 8:00 to 12:00 on row 11; SetBarProperties then gives it its text,
            // repeating the same times.
            scheduler.AddTimeBar((IntPtr)11, Monday.AddHours(8), Monday.AddHours(12), (IntPtr)101);
            scheduler.SetBarProperties((IntPtr)101, Monday.AddHours(8), Monday.AddHours(12), "Auftrag 1", 0, 0, 0, 0, 0);
            // Bar 102 on row 12 gets no text, and the link runs from bar 101 to bar 102.
            scheduler.AddTimeBar((IntPtr)12, Monday.AddHours(13), Monday.AddHours(15), (IntPtr)102);
            scheduler.AddLink((IntPtr)101, (IntPtr)102);
            // A coloured area from 12:00 to 13:00 with two colour values; the file test later
            // finds it as the CustomArea.
            scheduler.AddColorBar(Monday.AddHours(12), Monday.AddHours(13), unchecked((int)0xFFFFE4E1), unchecked((int)0xFFFFB6C1), IntPtr.Zero);
            return scheduler;
        }

        [Fact]
        public void RowsBarsAndLinks_AreFoundMovedRekeyedAndDeleted()
        {
            SchedulerControl scheduler = CreateSchedule();
            // The list count covers the parent and both children, 3 in all, and index 2 is the
            // second child, key 12.
            Assert.Equal(3, scheduler.GetListCount());
            Assert.Equal((IntPtr)12, scheduler.GetItemKey(2));
            Assert.True(scheduler.FindBar((IntPtr)101));
            // FindBarData takes a row key and a bar index and returns the bar key; row 12 has one
            // bar, so index 1 does not exist.
            Assert.Equal((IntPtr)102, scheduler.FindBarData((IntPtr)12, 0));
            Assert.False(scheduler.ExistBar((IntPtr)12, 1));
            Assert.Equal(1, scheduler.GetLinkCount());

            // Selecting by bar key also selects the row that owns the bar, as the next two reads
            // show.
            scheduler.SetSelectedItemAndBar((IntPtr)102);
            Assert.Equal((IntPtr)102, scheduler.GetSelectedBarKey());
            Assert.Equal((IntPtr)12, scheduler.GetSelectedItemKey());

            // Bar 101 is moved to 9:00 to 14:00, and GetBarDateTimes returns the new times through
            // its ref arguments.
            scheduler.SetBarProperties((IntPtr)101, Monday.AddHours(9), Monday.AddHours(14), "Auftrag 1", 0, 0, 0, 0, 0);
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            Assert.True(scheduler.GetBarDateTimes((IntPtr)101, ref start, ref end));
            Assert.Equal(Monday.AddHours(9), start);
            Assert.Equal(Monday.AddHours(14), end);

            // Rekeying bar 0 of row 11 to 201 keeps its times, so a lookup under the new key sees
            // the moved start at 9:00.
            scheduler.SetBarData((IntPtr)11, 0, (IntPtr)201);
            Assert.Equal((IntPtr)201, scheduler.FindBarData((IntPtr)11, 0));
            Assert.Equal(Monday.AddHours(9), scheduler.GetBarDateStart((IntPtr)201));

            // Deleting the selected bar leaves its row with no bars and resets the selection to
            // IntPtr.Zero.
            scheduler.DeleteBar((IntPtr)102);
            Assert.Equal(0, scheduler.GetBarCount((IntPtr)12));
            Assert.False(scheduler.FindBar((IntPtr)102));
            Assert.Equal(IntPtr.Zero, scheduler.GetSelectedBarKey());
            // DeleteLink takes the link's index, not a bar key.
            scheduler.DeleteLink(0);
            Assert.Equal(0, scheduler.GetLinkCount());

            // ClearSchedule removes rows as well as bars, so the list count drops to 0 and the
            // rekeyed bar is gone too.
            scheduler.ClearSchedule();
            Assert.Equal(0, scheduler.GetListCount());
            Assert.False(scheduler.FindBar((IntPtr)201));
        }

        [Fact]
        public void SetView_RangeSetsTheScaleAndTimeScrollMovesIt()
        {
            SchedulerControl scheduler = CreateSchedule();
            DateTime first = DateTime.MinValue;
            DateTime last = DateTime.MinValue;

            // A four-hour range fits the hour scale. The view starts exactly at 8:00 and ends
            // after 12:00 but before 14:00, since the timeline holds a little more than the range.
            Assert.True(scheduler.SetView(Monday.AddDays(3).AddHours(8), Monday.AddDays(3).AddHours(12), false));
            Assert.Equal(0, scheduler.GetTimeType());
            scheduler.GetVisibleRange(ref first, ref last);
            Assert.Equal(Monday.AddDays(3).AddHours(8), first);
            Assert.True(last > Monday.AddDays(3).AddHours(12));
            Assert.True(last < Monday.AddDays(3).AddHours(14));
            // The hour view's time distance is kept so it can be compared with the day view's.
            int nHourDistance = scheduler.GetTimeDistance();

            // Ten days no longer fit in hours: the scale turns to days.
            Assert.True(scheduler.SetView(Monday.AddDays(5), Monday.AddDays(15), false));
            Assert.NotEqual(0, scheduler.GetTimeType());
            Assert.True(scheduler.GetTimeDistance() < nHourDistance);
            scheduler.GetVisibleRange(ref first, ref last);
            Assert.Equal(Monday.AddDays(5), first);
            Assert.True(last > Monday.AddDays(15));

            // Scrolling to day 20 sets the horizontal scroll value to 20 on the day scale and
            // makes that day the first visible time.
            Assert.True(scheduler.TimeScroll(Monday.AddDays(20), 0));
            Assert.Equal(20, scheduler.GetHorzSchedScroll());
            Assert.Equal(Monday.AddDays(20), scheduler.GetFirstVisibleTime());
        }

        [Fact]
        public void WriteFile_GivesTheScheduleContent()
        {
            SchedulerControl scheduler = CreateSchedule();
            // A GUID in the name gives each run its own file, and the finally block deletes it
            // even when an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), "SchedulerTests_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                scheduler.WriteFile(path);
                // The file is XML with a SchedulePRF root holding Columns, Items nested by parent,
                // a TimeBar under each row, Links and CustomAreas.
                XElement root = XElement.Load(path);
                Assert.Equal("SchedulePRF", root.Name.LocalName);
                Assert.Equal("Maschine", (string)root.Element("Columns").Element("Column").Attribute("Text"));
                XElement parent = root.Element("Items").Element("Item");
                Assert.Equal("Halle 1", (string)parent.Attribute("Text"));
                Assert.Equal(new[] { "Presse 1", "Presse 2" }, parent.Elements("Item").Select(item => (string)item.Attribute("Text")));
                XElement bar = parent.Elements("Item").First().Element("TimeBar");
                Assert.Equal("Auftrag 1", (string)bar.Attribute("Text"));
                Assert.Equal(Monday.AddHours(8), (DateTime)bar.Attribute("Start"));
                Assert.Equal(Monday.AddHours(12), (DateTime)bar.Attribute("End"));
                XElement link = root.Element("Links").Element("Link");
                // The link's From attribute holds the Id written on the bar where the link starts.
                Assert.Equal((string)bar.Attribute("Id"), (string)link.Attribute("From"));
                // The coloured area added in CreateSchedule is written with its start at 12:00.
                Assert.Equal(Monday.AddHours(12), (DateTime)root.Element("CustomAreas").Element("CustomArea").Attribute("Start"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Slip: SetBarData removed the new key from the map, so the old key still found the bar
        /// and could not be given to another bar.
        /// </summary>
        [Fact]
        public void SetBarData_RekeyFreesTheOldKey()
        {
            SchedulerControl scheduler = CreateSchedule();
            // Once 101 is rekeyed to 201, the old key must find nothing and must be free for bar 0
            // of row 12 to take.
            scheduler.SetBarData((IntPtr)11, 0, (IntPtr)201);
            Assert.False(scheduler.FindBar((IntPtr)101));
            Assert.True(scheduler.FindBar((IntPtr)201));
            scheduler.SetBarData((IntPtr)12, 0, (IntPtr)101);
            Assert.Equal((IntPtr)101, scheduler.FindBarData((IntPtr)12, 0));
        }

        /// <summary>
        /// Slip: the alternate colours were set on the schedule but read from its schedule object,
        /// so the getters gave 0.
        /// </summary>
        [Fact]
        public void AltSchedColors_ReadBackWhatWasSet()
        {
            SchedulerControl scheduler = CreateSchedule();
            // The colours are set as int and read back as ulong. The unchecked casts extend the
            // negative int to long before converting to ulong, so the expected values have all 32
            // upper bits set.
            scheduler.SetAltSchedColorEven(unchecked((int)0xFFF0F0F0));
            scheduler.SetAltSchedColorOdd(unchecked((int)0xFFE0E0FF));
            Assert.Equal(unchecked((ulong)(long)(int)0xFFF0F0F0), scheduler.GetAltSchedColorEven());
            Assert.Equal(unchecked((ulong)(long)(int)0xFFE0E0FF), scheduler.GetAltSchedColorOdd());
        }

        /// <summary>
        /// Slip: the visible rows were counted from the first row, not from the scroll position,
        /// so a row below the screen counted as visible.
        /// </summary>
        [Fact]
        public void EnsureVisible_OnRowsOfUnequalHeight_CountsTheRowsFromTheScrollPosition()
        {
            SchedulerControl scheduler = CreateSchedule();
            scheduler.ClearSchedule();
            // A fixed 800 by 400 size fixes how many rows fit on screen.
            scheduler.Size = new System.Drawing.Size(800, 400);
            for (int i = 0; i < 32; i++)
            {
                scheduler.AddItem("Maschine " + i, (IntPtr)(i + 1), IntPtr.Zero);
                // Rows from index 12 onward get 52 extra height, so fewer of them fit on screen
                // than of the first twelve.
                scheduler.SetItemHeightOffset((IntPtr)(i + 1), (i < 12) ? 0 : 52);
            }
            // rows 12 to about 16 on the screen: row 18 lies below them
            scheduler.SetVertScrollValue(12);
            // Key 19 is the row at index 18. The scroll value has to move past 12 to reveal it,
            // but not beyond 18, the target's own index.
            scheduler.EnsureVisible((IntPtr)19, false);
            Assert.InRange(scheduler.GetVertScrollValue(), 13, 18);
        }

        /// <summary>
        /// Slip: for a range of more days than the timeline has pixels SetView lowered the
        /// distance to 0 and divided by it; it stops at 1 and says so.
        /// </summary>
        [Fact]
        public void SetView_LongRangeStopsAtDistanceOne()
        {
            SchedulerControl scheduler = CreateSchedule();
            // The end date moves to five years out so that a four-year view can be requested
            // inside the range.
            scheduler.SetDateEnd(Monday.AddYears(5));
            // False reports that the range did not fit; the distance stays at 1 and the view still
            // starts at the requested first day.
            Assert.False(scheduler.SetView(Monday, Monday.AddYears(4), false));
            Assert.Equal(1, scheduler.GetTimeDistance());
            Assert.Equal(Monday, scheduler.GetFirstVisibleTime());
        }
    }
}
