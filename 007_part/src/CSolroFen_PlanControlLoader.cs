/*
 * Keeps one wrapper per resource entity, each tied to a grid row, and answers grid events (save,
 * rollback, delete, copy, cell edits, multi-row edits, moves) by changing entities through those
 * wrappers and then refreshing the grid through the form loader's GridHandler. After an edit, the
 * grid is fully reloaded when the edited column counts as a grouping column; otherwise only the
 * touched rows are invalidated. A successful save and a rollback both rebuild the wrapper list in
 * the same order: clear the grid data, dispose the wrappers, load them again. The modified flag is
 * then cleared and the grid reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelleNo;
using PlanningBoard;
using SourceGrid.Cells.Views;
using SourceGrid.Cells;
partial class CSolroFen_PlanControlLoader : CSolroFen_PlanControlLoaderBase
{
    GridDescription m_description;
    /// <summary>
    /// Form loader whose GridHandler does every grid refresh here and whose DataModified flag
    /// tracks unsaved edits.
    /// </summary>
    FormLoader m_pLoader;

    SolroFen_GridHandler m_pGridHandler;
    /// <summary>
    /// Wrappers owned by this loader; each leaves the list either through FreeRessources or through
    /// a row delete, and is disposed in both cases so its appointment list and entity reference are
    /// released.
    /// </summary>
    List<CSolroFen_PlanControlRessource> m_RessourceList;
    unsafe CSolroFen_EntityList* m_pRessourceEntityList;
    /// <summary>
    /// Filter file path handed to every wrapper created here, through AddRessource.
    /// </summary>
    string m_csAppointmentFilterFile;

    unsafe CSolroFen_EntityList* pTestEntityList;

    unsafe CSolroFen_LoadFromDbContext* m_pContext;
    unsafe CSolroFen_ComplexAttributeDescriptor* m_pAppointmentStatusReferenceAttribute;
    unsafe CSolroFen_ComplexAttributeDescriptor* m_pAppointmentStatusShortAttribute;
    unsafe CSolroFen_ComplexAttributeDescriptor* m_pAppointmentDateAttribute;
    unsafe CSolroFen_ComplexAttributeDescriptor* m_pAppointmentReferenceAttribute;
    unsafe CSolroFen_EntityDescriptor* m_pAppointmentStatusClassEntityDescriptor;
    unsafe CSolroFen_EntityDescriptor* m_pAppointmentClassEntityDescriptor;
    /// <summary>
    /// These overrides expose the descriptors through the base type; the wrapper constructor calls
    /// GetAppointmentEntityDescriptor to create its appointment list.
    /// </summary>
    public override unsafe CSolroFen_ComplexAttributeDescriptor* GetAppointmentStatusShortAttribute() { return m_pAppointmentStatusShortAttribute;  }
    public override unsafe CSolroFen_EntityDescriptor* GetAppointmentStatusEntityDescriptor() { return m_pAppointmentStatusClassEntityDescriptor; }
    public override unsafe CSolroFen_EntityDescriptor* GetAppointmentEntityDescriptor() { return m_pAppointmentClassEntityDescriptor; }

    /// <summary>
    /// A change in a grouping column can alter how rows are grouped, so the whole grid is reloaded;
    /// any other column only needs this row redrawn.
    /// </summary>
    void UpdateGrid(SolroFen_GridRow row, int col)
    {
        if (m_pLoader.GridHandler.HasGroupingColumnChanged(col))
        {
            m_pLoader.GridHandler.ReloadGrid();
        }
        else
        {
            m_pLoader.GridHandler.InvalidateGridRow(row);
        }
    }

    void EvtHandlerSave()
    {
        // When Store returns false nothing is cleared, so the pending edits and the current rows
        // stay in place.
        if (Store())
        {
            // The grid data is cleared before the wrappers are disposed, so the grid keeps no rows
            // that point at disposed wrappers.
            m_pLoader.GridHandler.ClearDataList();
            FreeRessources();
            LoadRessources(false);
            m_pLoader.DataModified(false);
            m_pLoader.GridHandler.ReloadGrid();
        }
    }

    void EvtHandlerDeleteRow(SolroFen_GridRow row)
    {
        CSolroFen_PlanControlRessource pRessource = (CSolroFen_PlanControlRessource)row.SolroFenWrapperRessource;

        // The wrapper first deletes the row's data, then is removed from the list and disposed,
        // and the grid is rebuilt without the row.
        pRessource.DeleteRessource(row);

        m_RessourceList.Remove(pRessource);
        if (pRessource != null) pRessource.Dispose();

        m_pLoader.GridHandler.ReloadGrid();
    }

    unsafe void EvtHandlerCopyRow(SolroFen_GridRow row)
    {
        CSolroFen_Entity* pSourceEntity = ((CSolroFen_PlanControlRessource)row.SolroFenWrapperRessource).GetEntity();

        // Nothing happens when the row has no entity or when the entity may not be copied.
        if (PlusLoader_BasisModule.IsNullEntity(pSourceEntity) == 0)
        {
            if (PlusLoader_BasisModule.CanCopy(pSourceEntity) != 0)
            {
                CSolroFen_Entity* pRessourceEntity = PlusLoader_BasisModule.CopyEntity(pSourceEntity);
                CSolroFen_PlanControlRessource pSolroFen_PlanControlRessourceWrapper = new CSolroFen_PlanControlRessource(this, m_description, m_pLoader);

                // AddRessource takes a reference on the copied entity and adds its new row to the
                // form loader.
                pSolroFen_PlanControlRessourceWrapper.AddRessource(pRessourceEntity, m_csAppointmentFilterFile, true);
                m_RessourceList.Add(pSolroFen_PlanControlRessourceWrapper);
                m_pLoader.DataModified(true);


                // The copy also goes into the resource entity list, so later work on that list
                // includes it.
                PlusLoader_BasisModule.AddEntity(m_pRessourceEntityList, pRessourceEntity);
                m_pLoader.GridHandler.ReloadGrid();
            }
        }
    }

    unsafe void EvtHandlerRollback()
    {
        // The pending edits are discarded; the rows are rebuilt from the entities as after a save.
        PlusLoader_BasisModule.Rollback((CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication()));
        ReloadRessourceList();
        m_pLoader.DataModified(false);
        m_pLoader.GridHandler.ReloadGrid();
    }

    void EvtHandlerUpdateAttribute(SolroFen_GridCell cell)
    {
        CSolroFen_PlanControlRessource pPitDataRessourceWrapper = (CSolroFen_PlanControlRessource)cell.PidGridRow.SolroFenWrapperRessource;

        // Rows that carry no wrapper are ignored.
        if (pPitDataRessourceWrapper != null)
        {
            pPitDataRessourceWrapper.UpdateRessource(cell.Value, cell.Cell.Column.Index);
            // After the value is written, every cell of the row is read back from the entity, so
            // cells that depend on the edited one are also current.
            pPitDataRessourceWrapper.ReloadRessource();

            UpdateGrid(cell.PidGridRow, cell.Cell.Column.Index);
        }
    }

    void EvtHandlerMultiUpdate(PitAttributeValue attrVal, SolroFen_GridRowGroup rowGroup, int col)
    {
        MultiRowUpdate(attrVal, rowGroup.GridRows, col);

        // A group-wide update always invalidates the whole group and skips the grouping-column
        // check.
        m_pLoader.GridHandler.InvalidateGridRowGroup(rowGroup);
    }

    void EvtHandlerMultiRowUpdate(PitAttributeValue attrVal, List<SolroFen_GridRow> rowList, int col)
    {
        MultiRowUpdate(attrVal, rowList, col);

        if (m_pLoader.GridHandler.HasGroupingColumnChanged(col))
        {
            m_pLoader.GridHandler.ReloadGrid();
        }
        else
        {
            int nRows;

            for(nRows = 0; nRows < rowList.Count; ++nRows)
            {
                m_pLoader.GridHandler.InvalidateGridRow(rowList[nRows]);
            }
        }
    }

    void EvtHandlerMoveItem(SolroFen_GridCell oldCell, SolroFen_GridCell newCell)
    {
        CSolroFen_PlanControlRessource oldDataRessource = (CSolroFen_PlanControlRessource)oldCell.PidGridRow.SolroFenWrapperRessource;
        CSolroFen_PlanControlRessource newDataRessource = (CSolroFen_PlanControlRessource)newCell.PidGridRow.SolroFenWrapperRessource;

        if (oldDataRessource != null && newDataRessource != null)
        {
            oldDataRessource.MoveAppointmentToRessource(newDataRessource, oldCell.Value, oldCell.Cell.Column.Index, 
                newCell.Value, newCell.Cell.Column.Index);

            // The source row is always refreshed; the target row is refreshed only when it belongs
            // to another wrapper, because the same wrapper means the same row.
            UpdateGrid(oldCell.PidGridRow, oldCell.Cell.Column.Index);

            if (oldDataRessource != newDataRessource)
            {
                UpdateGrid(newCell.PidGridRow, newCell.Cell.Column.Index);
            }
        }
    }

    /// <summary>
    /// Same rebuild sequence as after a save, without resetting the modified flag.
    /// </summary>
    void ReloadRessourceList()
    {
        m_pLoader.GridHandler.ClearDataList();
        FreeRessources();
        LoadRessources(false);
    }

    void FreeRessources()
    {
        int nRessources;

        for (nRessources = 0; nRessources < m_RessourceList.Count; ++nRessources)
        {
            IDisposable disposable = m_RessourceList[nRessources];
            if (disposable != null) disposable.Dispose();
        }

        // The list is cleared only after every entry has been disposed, so it never keeps wrappers
        // that have already been released.
        m_RessourceList.Clear();
    }
}
