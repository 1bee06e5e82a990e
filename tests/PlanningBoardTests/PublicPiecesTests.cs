/*
 * Checks public helpers outside the board. The natural-sort comparer orders numbers inside text by
 * their value. Calendar weeks follow the German rule across the turn of the year. The XML reader
 * for row groups, rows, items and item status reads a sample file, and the quadtree divider splits
 * a range into quarters. The XML tests share one loader that reads the first rowgroup element of
 * Data/PitData11.xml.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using SelleNo;
using Xunit;

namespace PlanningBoardTests
{
    /// <summary>Natural sort, calendar weeks, the PitData11 XML reader.</summary>
    public class PublicPiecesTests
    {
        /// <summary>
        /// SelectSingleNode returns the first rowgroup element in document order, so only that
        /// group is read.
        /// </summary>
        private static DataGridProvider.GridRowGroup PitDataGroup()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(System.IO.Path.Combine(BoardDriver.DataDir, "PitData11.xml"));
            DataGridProvider.GridRowGroup group = new DataGridProvider.GridRowGroup();
            group.XmlData = doc.SelectSingleNode("//rowgroup");
            return group;
        }

        [Fact]
        public void AlphanumComparator_SortsNumbersInsideTextByValue()
        {
            string[] items = { "Halle 10", "Halle 2", "Halle 1b", "Abc" };
            // Runs of digits compare by value, so 2 comes before 10. "1b" sorts ahead of "2"
            // because 1 < 2.
            Array.Sort(items, new AlphanumComparatorFast());
            Assert.Equal(new[] { "Abc", "Halle 1b", "Halle 2", "Halle 10" }, items);
        }

        [Fact]
        public void CalendarWeek_FollowsTheGermanRuleAcrossTheYearEnd()
        {
            // The thread's culture is shared state for later tests, so it is restored in finally
            // even when an assertion fails.
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A date early in January can still belong to the last week of the year before. In
                // the same way, the last days of December can belong to week 1 of the next year.
                CalendarWeek w = CalendarWeek.GetCalendarWeek(new DateTime(2021, 1, 3));
                Assert.Equal(53, w.Week);
                Assert.Equal(2020, w.Year);
                CalendarWeek w2 = CalendarWeek.GetCalendarWeek(new DateTime(2019, 12, 30));
                Assert.Equal(1, w2.Week);
                Assert.Equal(2020, w2.Year);
                Assert.Equal(2, new FormLoader().GetCalendarWeek(new DateTime(2030, 1, 7)));
                // Depending on the year, the count of weeks is 52 or 53.
                Assert.Equal(52, CalendarWeek.GetWeeksOfYear(new DateTime(2025, 6, 1)));
                Assert.Equal(53, CalendarWeek.GetWeeksOfYear(new DateTime(2026, 6, 1)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        [Fact]
        public void GridRowGroup_ReadsColumnDescriptionsAndRowsFromPitDataXml()
        {
            DataGridProvider.GridRowGroup group = PitDataGroup();

            Assert.Equal(2, group.ColDescriptions.Count);
            Assert.Equal(2, group.GridRows.Count);
            Assert.Equal("Meier", group.GridRows[0].Bezeichnung);
        }

        [Fact]
        public void GridItem_DeletedAndCreatedNodes_AreReadBackWithTheRow()
        {
            DataGridProvider.GridRowGroup group = PitDataGroup();
            DataGridProvider.GridRow row = group.GridRows[0];

            // The first item's node is removed from the row's XML. The new item then writes its
            // own node, which a fresh reader must pick up.
            row.GridItems[0].DeleteXmlNode();
            DataGridProvider.GridItem item = new DataGridProvider.GridItem(row) { ID = 5, Status = 3 };
            item.CreateXmlNode();
            item.WriteXmlNode();

            // The reloaded row reads the same XML node, so it sees only what the writes above left
            // in the XML.
            DataGridProvider.GridRow reloaded = new DataGridProvider.GridRow(group);
            reloaded.XmlData = row.XmlData;
            Assert.Equal(new[] { 2, 5 }, reloaded.GridItems.Select(i => i.ID).ToArray());
            Assert.Equal(3, reloaded.GridItems[1].Status);
            Assert.Equal("Meier", reloaded.Bezeichnung);
        }

        [Fact]
        public void ItemStatus_WithoutNode_IsWrittenAsText()
        {
            DataGridProvider.ItemStatus status = new DataGridProvider.ItemStatus();
            // With no node, ToString falls back to text built from the default values, with ID -1.
            status.XmlData = null;

            Assert.Contains("ID#-1", status.ToString());
        }

        [Fact]
        public void HalfSizeNodeDivider_OddRowsAndColumns_AllCellsInTheQuarters()
        {
            // The range covers rows and columns 0 to 4, which is 5 x 5 = 25 cells. Five is odd, so
            // the halves can't be the same size.
            QuadTreeLib.QuadTreeNode node = new QuadTreeLib.QuadTreeNode(new SourceGrid.Range(0, 0, 4, 4), 0, new QuadTreeLib.QuadTree());

            new QuadTreeLib.HalfSizeNodeDivider().CreateSubNodes(node);

            // The cells of the four quarters add up to 25. Nodes[3] is the quarter that ends at
            // the bottom-right corner.
            Assert.Equal(25, node.Nodes.Sum(n => n.Bounds.RowsCount * n.Bounds.ColumnsCount));
            Assert.Equal(new SourceGrid.Position(4, 4), node.Nodes[3].Bounds.End);
        }
    }
}
