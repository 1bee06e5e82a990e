/*
 * Reads PitData11.xml, resolved against the current working directory, into one XmlDocument and
 * splits it into wrapper objects. The first global, column-object header, column-data header and
 * group header elements anywhere in the document each go to their own wrapper. Every rowgroup
 * element becomes a GridRowGroup in document order.
 */
using System;

using System.Xml;
using System.IO;
using System.Collections.Generic;


namespace DataGridProvider
{
	class GridDataProvider
	{
		public GridDataProvider()
		{
			StreamReader reader = new StreamReader(@"PitData11.xml");

			String content = reader.ReadToEnd();
			reader.Close();
            // Clearing the resolver keeps LoadXml from fetching external DTDs or entities that the
            // file refers to.
            _xmlDoc.XmlResolver = null;
            _xmlDoc.LoadXml(content);
            LoadXmlData();
            
			
		}

        /// <summary>
        /// Each call appends to _groupList without clearing it, and writes every group to the
        /// console.
        /// </summary>
        public void LoadXmlData()
        {
            XmlDocument doc = _xmlDoc;
            _globalData = new GridGlobaldata();
            _globalData.XmlData = doc.SelectSingleNode("//global");

            _objectHeader = new GridObjectHeader();
            _objectHeader.XmlData = doc.SelectSingleNode("//colobjektheader");

            _dataHeader = new GridDataHeader();
            _dataHeader.XmlData = doc.SelectSingleNode("//coldataheader");

            _groupHeader = new GridGroupHeader();
            _groupHeader.XmlData = doc.SelectSingleNode("//groupheader");

            XmlNodeList rows = doc.SelectNodes("//rowgroup");
            for (int i = 0; i < rows.Count; i++)
            {
                GridRowGroup rowGroup = new GridRowGroup();
                rowGroup.XmlData = rows[i];
                _groupList.Add(rowGroup);
                Console.WriteLine(rowGroup.ToString());
                
            }
        }

		private GridGlobaldata _globalData;
		private GridDataHeader _dataHeader;
		private GridObjectHeader _objectHeader;
		private GridGroupHeader _groupHeader;

        private List<GridRowGroup> _groupList = new List<GridRowGroup>();

		private XmlDocument _xmlDoc = new XmlDocument();
		
	}
}
