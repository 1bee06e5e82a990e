using System;
using System.Collections.Generic;
using System.Text;

namespace SolroFen_Framework.Basic
{
    /// <summary>
    /// Wert einer Gridzelle: der Wert selbst (bool bei Checkboxen, sonst Text) und der angezeigte Name.
    /// Im SelleNo-Code und im Plancontrol-Loader unter dem kurzen Namen PitAttributeValue erreichbar
    /// (globales using im Projekt).
    /// </summary>
    public class PitAttributeValue
    {
        private object _Value = "";
        private string _DisplayName = "";
        private bool _IsInDB = false;
        private string _ReferenceSortAttributeValue = "";

        public PitAttributeValue()
        {
        }

        public PitAttributeValue(object value, string displayName)
        {
            _Value = value;
            _DisplayName = displayName;
        }

        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        // Ist der Wert (z.B. ein Termin) bereits in der Datenbank gespeichert?
        public bool IsInDB
        {
            get { return _IsInDB; }
            set { _IsInDB = value; }
        }

        // Sortierwert für Referenzspalten (ReferenceSortAttribute der Spalte)
        public string ReferenceSortAttributeValue
        {
            get { return _ReferenceSortAttributeValue; }
            set { _ReferenceSortAttributeValue = value; }
        }

        public override string ToString()
        {
            return _DisplayName;
        }
    }
}

namespace SelleNo
{
    /// <summary>
    /// Eine Zeile des Datengrids: eine Zelle je Spalte, Verweis auf die Gruppe und auf das Objekt des Hosts.
    /// </summary>
    public class SolroFen_GridRow
    {
        private List<SolroFen_GridCell> _CellList = new List<SolroFen_GridCell>();

        public List<SolroFen_GridCell> CellList
        {
            get { return _CellList; }
            set { _CellList = value; }
        }

        public SolroFen_GridRowGroup RowGroup { get; set; }

        // Ressource des Hosts, zu der die Zeile gehört
        public object SolroFenWrapperRessource { get; set; }
    }

    /// <summary>
    /// Eine Zelle einer SolroFen_GridRow mit ihrem Wert und der Anzeigezelle im Grid.
    /// </summary>
    public class SolroFen_GridCell
    {
        public SolroFen_GridRow PidGridRow { get; set; }

        public PitAttributeValue Value { get; set; }

        // Anzeigezelle; wird von SolroFen_GridDisplayItem.GridCell gesetzt
        public SolroFen_GridDisplayItem Cell { get; set; }
    }

    /// <summary>
    /// Gruppe von Zeilen mit gleichem Wert in der Gruppierungsspalte, mit eigener Gruppenzeile.
    /// </summary>
    public class SolroFen_GridRowGroup
    {
        private List<SolroFen_GridRow> _GridRows = new List<SolroFen_GridRow>();

        public SolroFen_GridRow Row { get; set; }

        public List<SolroFen_GridRow> GridRows
        {
            get { return _GridRows; }
            set { _GridRows = value; }
        }

        public string GroupName { get; set; }

        public SolroFen_GridHandler Handler { get; set; }

        // Gruppe zugeklappt: nur die Gruppenzeile wird angezeigt
        public bool Collapsed { get; set; }
    }

    /// <summary>
    /// Datenliste des alten Zellladers (PitCellLoader).
    /// </summary>
    public class PitData
    {
        public List<PitDataRow> _RowList = new List<PitDataRow>();

        public void AddDataRow(PitDataRow row, int pos)
        {
            if (pos < 0 || pos >= _RowList.Count)
                _RowList.Add(row);
            else
                _RowList.Insert(pos, row);
        }
    }

    public class PitDataRow
    {
        public string _pitEntityID = "";
        public List<PitAttributeValue> _ColList = new List<PitAttributeValue>();
        public int _GridRow = -1;

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(_pitEntityID);
            foreach (PitAttributeValue value in _ColList)
            {
                sb.Append(";");
                sb.Append(value != null ? value.DisplayName : "");
            }
            return sb.ToString();
        }
    }
}
