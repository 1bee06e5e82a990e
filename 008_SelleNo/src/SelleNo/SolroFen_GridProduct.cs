using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelleNo;

namespace SourceGrid
{
    /// <summary>
    /// Die Erweiterungen des Plancontrols am Grid: ausgewählte Zeilen, Doppelklick-Ereignisse
    /// auf SolroFen-Zellen und das Verschieben von Terminen per Drag and Drop.
    /// </summary>
    public partial class Grid
    {
        public event DelegateSelectedRowsChanged EvtSelectedRowsChanged;
        // Testausgabe in den Fenstertitel; das Plancontrol selbst meldet nichts
        public event DebugTester EvtDebugTester;
        public event DelegateDoubleclickOnSolroFenCell EvtDelegateControlDoubleclickOnSolroFenCell;
        public event DelegateDoubleclickOnSolroFenCell EvtDelegateDoubleclickOnSolroFenCell;
        public event DelegateMoveItem EvtMoveItem;

        private bool _EnableMoveItem = false;

        /// <summary>
        /// Erlaubt das Verschieben eines Termins auf eine andere Zelle der Zeitskala.
        /// </summary>
        public void EnableMoveItem(bool enable)
        {
            _EnableMoveItem = enable;
        }

        /// <summary>
        /// Die Datenzeilen (keine Gruppen- oder Kopfzeilen), die im Grid ausgewählt sind, von oben nach unten.
        /// </summary>
        public List<SolroFen_GridRow> GetSelectedRows()
        {
            List<SolroFen_GridRow> rows = new List<SolroFen_GridRow>();
            for (int i = 0; i < RowsCount; i++)
            {
                if (!Selection.IsSelectedRow(i))
                    continue;
                SolroFen_Row header = this[i, 0] as SolroFen_Row;
                if (header != null && header.GridRow != null)
                    rows.Add(header.GridRow);
            }
            return rows;
        }

        /// <summary>
        /// Hebt die Auswahl auf (vor jedem Neuladen); die Änderung meldet OnSelectionChanged.
        /// </summary>
        public void DeselectLastselectetRows()
        {
            Selection.ResetSelection(false);
        }

        /// <summary>
        /// Zeichnet die Auswahl der angegebenen Zeilen nach dem Neuzeichnen einer Zeile wieder.
        /// </summary>
        public void UpdateRowSelection(int startRow, int count)
        {
            int end = Math.Min(startRow + count, RowsCount) - 1;
            if (startRow < 0 || end < startRow || ColumnsCount == 0)
                return;
            InvalidateRange(new Range(startRow, 0, end, ColumnsCount - 1));
        }

        private void RaiseSelectedRowsChanged()
        {
            int count = GetSelectedRows().Count;
            if (EvtSelectedRowsChanged != null)
                EvtSelectedRowsChanged(count);
        }

        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            RaiseSelectedRowsChanged();
        }

        /// <summary>
        /// Strg + Doppelklick öffnet den Objektdialog des Hosts; ein einfacher Doppelklick nur auf
        /// schreibgeschützten Zellen, wo er nichts editiert oder umschaltet.
        /// </summary>
        protected override void OnCellDoubleClick(CellContext context)
        {
            base.OnCellDoubleClick(context);
            SolroFen_GridDisplayItem cell = context.Cell as SolroFen_GridDisplayItem;
            if (cell == null)
                return;

            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (EvtDelegateControlDoubleclickOnSolroFenCell != null)
                    EvtDelegateControlDoubleclickOnSolroFenCell(cell);
            }
            else if (cell.ColumnDesc != null && cell.ColumnDesc.Readonly && !(cell is SolroFen_GridDisplayCalandarItemCell))
            {
                if (EvtDelegateDoubleclickOnSolroFenCell != null)
                    EvtDelegateDoubleclickOnSolroFenCell(cell);
            }
        }

        /// <summary>
        /// Ein Termin (nicht leere Kalenderzelle) wird gezogen, wenn das Verschieben erlaubt ist.
        /// </summary>
        protected override bool OnCellDragStarting(CellContext from)
        {
            SolroFen_GridDisplayCalandarItemCell cell = from.Cell as SolroFen_GridDisplayCalandarItemCell;
            return _EnableMoveItem && cell != null && cell.Value != null && cell.Value.ToString().Trim() != "";
        }

        protected override void OnCellDragEnded(CellContext from, CellContext to)
        {
            SolroFen_GridDisplayCalandarItemCell target = to.Cell as SolroFen_GridDisplayCalandarItemCell;
            if (target == null || target == from.Cell)
                return;

            if (EvtMoveItem != null)
                EvtMoveItem((SolroFen_GridDisplayItem)from.Cell, target);
        }
    }
}
