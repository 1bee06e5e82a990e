// Stand-in for dbiSchedule of the Dbi scheduling library. This file: printing, print preview
// and the XML export. The export is this stand-in's own plain XML: the schedule's range and
// scale, its columns, its rows with their bars (nested as the tree), its links and its colour
// areas.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

using Dbi.WinControl;

namespace Dbi.WinControl.Schedule
{
    public partial class dbiSchedule
    {
        private int m_nPrintNode;
        private int m_nPrintPage;

        /// <summary>
        /// Prints on the printer chosen in the dialog.
        /// </summary>
        public void Print(PrintDialog dialog)
        {
            using (PrintDocument document = CreatePrintDocument(dialog.PrinterSettings))
            {
                document.Print();
            }
        }

        public void PrintPreview(PrinterSettings printerSettings)
        {
            using (PrintDocument document = CreatePrintDocument(printerSettings))
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                dialog.ShowDialog(this);
            }
        }

        private PrintDocument CreatePrintDocument(PrinterSettings printerSettings)
        {
            PrintDocument document = new PrintDocument();
            document.PrinterSettings = printerSettings;
            document.DocumentName = PrintTitle ?? Text;
            document.BeginPrint += delegate
            {
                m_nPrintNode = 0;
                m_nPrintPage = 0;
            };
            document.PrintPage += PrintPage;
            return document;
        }

        /// <summary>
        /// Title and subtitle on top, the page text and number at the foot, the schedule between:
        /// the visible units (Selected_Scale) or the whole range (All_Scales) at
        /// PrintTimeDistance; all on one page scaled down with PrintFitToPage, else as many rows
        /// per page as fit.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle bounds = e.MarginBounds;
            Font titleFont = PrintFont ?? TitleFont ?? Font;
            int y = bounds.Top;
            foreach (string sTitle in new string[] { PrintTitle, PrintSubTitle })
            {
                if (!string.IsNullOrEmpty(sTitle))
                {
                    Font font = (sTitle == PrintTitle) ? titleFont : Font;
                    g.DrawString(sTitle, font, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, font.Height + 2), AlignFormat(PrintTitleAlign));
                    y += font.Height + 4;
                }
            }
            ++m_nPrintPage;
            string sFooter = ((PrintPageText ?? string.Empty) + " " + m_nPrintPage).Trim();
            g.DrawString(sFooter, Font, Brushes.Black, new RectangleF(bounds.Left, bounds.Bottom - Font.Height, bounds.Width, Font.Height + 2), AlignFormat(PrintFooterAlign));
            Rectangle body = new Rectangle(bounds.Left, y, bounds.Width, bounds.Bottom - Font.Height - 4 - y);

            bool bVisibleOnly = PrintReportType == enumPrintReportType.enumPrint_Selected_Scale;
            View view = new View();
            view.First = bVisibleOnly ? FirstVisibleTime() : Schedule.Start;
            view.Distance = (PrintTimeDistance > 0) ? PrintTimeDistance : Distance;
            view.HoursPerUnit = HoursPerUnit;
            view.ListWidth = ListWidth;
            int nUnits = bVisibleOnly ? VisibleUnits() : BufferUnits();
            view.Width = view.ListWidth + nUnits * view.Distance;
            view.Top = RulerHeight();
            view.FirstNode = m_nPrintNode;
            List<dbiNodeItem> nodes = VisibleNodes();
            int nRowsHeight = 0;
            for (int index = m_nPrintNode; index < nodes.Count; ++index)
            {
                nRowsHeight += RowHeight(nodes[index]);
            }
            float fScale = 1f;
            if (PrintFitToPage)
            {
                fScale = Math.Min(1f, Math.Min((float)body.Width / Math.Max(1, view.Width), (float)body.Height / Math.Max(1, view.Top + nRowsHeight)));
                view.Bottom = view.Top + nRowsHeight;
            }
            else
            {
                view.Width = Math.Min(view.Width, body.Width);
                view.Bottom = body.Height;
            }
            g.TranslateTransform(body.Left, body.Top);
            g.ScaleTransform(fScale, fScale);
            g.SetClip(new Rectangle(0, 0, view.Width, view.Bottom));
            PaintSchedule(g, view);
            g.ResetTransform();
            g.ResetClip();
            int nPrinted = 0;
            int nHeight = view.Top;
            for (int index = m_nPrintNode; index < nodes.Count && nHeight + RowHeight(nodes[index]) <= view.Bottom; ++index)
            {
                nHeight += RowHeight(nodes[index]);
                ++nPrinted;
            }
            m_nPrintNode += Math.Max(1, nPrinted);
            e.HasMorePages = m_nPrintNode < nodes.Count;
        }

        private static StringFormat AlignFormat(ContentAlignment alignment)
        {
            StringFormat format = new StringFormat();
            string sName = alignment.ToString();
            format.Alignment = sName.EndsWith("Center") ? StringAlignment.Center : sName.EndsWith("Right") ? StringAlignment.Far : StringAlignment.Near;
            return format;
        }

        /// <summary>
        /// Writes the schedule's content as XML to sPath.
        /// </summary>
        public void WriteXMLFile(string sPath, enumXMLExportType exportType)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            Dictionary<dbiTimeBarItem, int> barIds = new Dictionary<dbiTimeBarItem, int>();
            using (XmlWriter writer = XmlWriter.Create(sPath, settings))
            {
                writer.WriteStartElement(exportType.ToString().Replace("enumXMLExportType_", string.Empty));
                writer.WriteStartElement("Schedule");
                writer.WriteAttributeString("Start", XmlConvert.ToString(Schedule.Start, XmlDateTimeSerializationMode.Unspecified));
                writer.WriteAttributeString("End", XmlConvert.ToString(Schedule.End, XmlDateTimeSerializationMode.Unspecified));
                writer.WriteAttributeString("TimeType", Schedule.TimeType.ToString().Replace("enumTimeType_", string.Empty));
                writer.WriteAttributeString("TimeDistance", XmlConvert.ToString(TimeDistance));
                writer.WriteEndElement();
                writer.WriteStartElement("Columns");
                foreach (dbiColumnItem column in Columns)
                {
                    writer.WriteStartElement("Column");
                    writer.WriteAttributeString("Text", column.Text ?? string.Empty);
                    writer.WriteAttributeString("Width", XmlConvert.ToString(column.Width));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteStartElement("Items");
                WriteNodes(writer, Items, barIds);
                writer.WriteEndElement();
                writer.WriteStartElement("Links");
                foreach (dbiLinkItem link in m_Links)
                {
                    int nFrom;
                    int nTo;
                    if (barIds.TryGetValue(link.TimeBarFrom, out nFrom) && barIds.TryGetValue(link.TimeBarTo, out nTo))
                    {
                        writer.WriteStartElement("Link");
                        writer.WriteAttributeString("From", XmlConvert.ToString(nFrom));
                        writer.WriteAttributeString("To", XmlConvert.ToString(nTo));
                        writer.WriteAttributeString("Type", XmlConvert.ToString(link.LinkType));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.WriteStartElement("CustomAreas");
                WriteAreas(writer, m_CustomAreas);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        private static void WriteNodes(XmlWriter writer, NodeItemCollection nodes, Dictionary<dbiTimeBarItem, int> barIds)
        {
            foreach (dbiNodeItem node in nodes)
            {
                dbiScheduleItem item = node as dbiScheduleItem;
                writer.WriteStartElement("Item");
                if (item != null)
                {
                    writer.WriteAttributeString("Text", item.Text ?? string.Empty);
                    foreach (dbiTimeBarItem bar in item.TimeBars)
                    {
                        barIds[bar] = barIds.Count + 1;
                        writer.WriteStartElement("TimeBar");
                        writer.WriteAttributeString("Id", XmlConvert.ToString(barIds[bar]));
                        writer.WriteAttributeString("Start", XmlConvert.ToString(bar.Start, XmlDateTimeSerializationMode.Unspecified));
                        writer.WriteAttributeString("End", XmlConvert.ToString(bar.End, XmlDateTimeSerializationMode.Unspecified));
                        writer.WriteAttributeString("Text", bar.Text ?? string.Empty);
                        writer.WriteEndElement();
                    }
                    WriteAreas(writer, item.CustomAreas);
                }
                WriteNodes(writer, node.Items, barIds);
                writer.WriteEndElement();
            }
        }

        private static void WriteAreas(XmlWriter writer, CustomAreaCollection areas)
        {
            foreach (dbiCustomArea area in areas)
            {
                writer.WriteStartElement("CustomArea");
                writer.WriteAttributeString("Start", XmlConvert.ToString(area.Start, XmlDateTimeSerializationMode.Unspecified));
                writer.WriteAttributeString("End", XmlConvert.ToString(area.End, XmlDateTimeSerializationMode.Unspecified));
                writer.WriteAttributeString("Color", ColorTranslator.ToHtml(area.BackColor));
                writer.WriteAttributeString("ColorTo", ColorTranslator.ToHtml(area.BackColorTo));
                writer.WriteEndElement();
            }
        }
    }
}
