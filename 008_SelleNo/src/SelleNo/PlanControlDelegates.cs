using System.Collections.Generic;

namespace SelleNo
{
    // FormLoader -> Host
    public delegate void DelegateNativeWrapperNewRow();
    /// <summary>
    /// These delegates identify rows by entity id as a string. The SolroFen_GridHandler delegates
    /// below pass the grid row or cell itself.
    /// </summary>
    public delegate void DelegateNativeWrapperCopyRow(string entityId);
    public delegate void DelegateNativeWrapperDeleteRow(string entityId);
    public delegate void DelegateNativeWrapperSave();
    public delegate void DelegateNativeWrapperRollback();
    public delegate void DelegateNativeWrapperSortChanged();
    /// <summary>
    /// row and col are grid coordinates, and the value carries both the cell's value and its
    /// display name.
    /// </summary>
    public delegate void DelegateNativeWrapperShowEntityDialog(int row, int col, string entityId, PitAttributeValue value);
    public delegate void DelegateNativeWrapperSelectEntityDialog(int row, int col, string rowId);
    public delegate void DelegateNativeWrapperUpdateAttribute(int row, int col, string entityId, PitAttributeValue value);

    // SolroFen_GridHandler -> Host
    public delegate void DelegateNativeWrapperUpdateSolroFenAttribute(SolroFen_GridCell cell);
    public delegate void DelegateNativeWrapperShowEntitySolroFen(SolroFen_GridCell cell);
    public delegate void DelegateNativeWrapperSelectEntityDialogSolroFen(SolroFen_GridCell cell);
    public delegate void DelegateNativeWrapperDeleteRowSolroFen(SolroFen_GridRow row);
    public delegate void DelegateNativeWrapperCopyRowSolroFen(SolroFen_GridRow row);
    public delegate void DelegateNativeWrapperSaveDataSolroFen();
    public delegate void DelegateNativeWrapperRollbackDataSolroFen();
    public delegate void DelegateNativeWrapperNewRowSolroFen();
    public delegate void DelegateNativeWrapperMultiEditSolroFen(PitAttributeValue value, SolroFen_GridRowGroup rowGroup, int col);
    public delegate void DelegateNativeWrapperMultiRowEditSolroFen(PitAttributeValue value, List<SolroFen_GridRow> rows, int col);
    public delegate void DelegateNativeWrapperMoveAppointment(SolroFen_GridCell oldCell, SolroFen_GridCell newCell);
    public delegate void DelegateResetUserConfiguration();

    // Konfigurationsformular
    public delegate void DelegateNativeWrapperShowSelectClassDialog();
    public delegate void DelegateNativeWrapperShowSelectClassAttributeDialog(string className);
    public delegate void DelegateShowSelectClassDialog();
    public delegate void DelegateShowSelectAttributeDialog(PlanControlClassSection section);
    /// <summary>
    /// ConfigurationForm passes true from Speichern and false from Abbrechen.
    /// </summary>
    public delegate void DelegateFormClosed(bool bWriteConfigFile);
    public delegate void DelegateSortGroupOK();

    // Grid und Zellen
    public delegate void DelegateCellValueChanged(SourceGrid.CellContext sender, int row, int col, object value);
    public delegate void DelegateUpdateGridNew();
    public delegate void DelegateTreeNodePath(string fullPath, string text);
    public delegate void DebugTester(string text);
    public delegate void DelegateMoveItem(SolroFen_GridDisplayItem oldItem, SolroFen_GridDisplayItem newItem);
    public delegate void DelegateSelectedRowsChanged(int selectedRows);
    public delegate void DelegateDoubleclickOnSolroFenCell(SolroFen_GridDisplayItem cell);
}
