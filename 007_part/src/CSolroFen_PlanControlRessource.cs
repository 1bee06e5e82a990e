/*
 * Wraps one resource entity and its appointment list for a single grid row. The constructor
 * creates the appointment list from the application context with the loader's appointment
 * descriptor. AddRessource or NewRessource then attaches the entity, fills the appointments and
 * builds a row whose cells all come from AddOrUpdateCell. AddOrUpdateCell picks a per-type helper
 * from the column description. Edits go through UpdateRessource, which writes one cell and sets
 * the form's modified flag when the application context reports changes. ReloadRessource reads
 * every cell back. Dispose releases the appointment list and the entity reference.
 */
using System;
using System.Windows.Forms;
using SelleNo;
using PlanningBoard;
using SourceGrid.Cells.Views;

partial class CSolroFen_PlanControlRessource : IDisposable
{
    /// <summary>
    /// Base loader that supplies the entity descriptors; the constructor uses it to create the
    /// appointment list.
    /// </summary>
    CSolroFen_PlanControlLoaderBase m_PlancontrolLoader;

    unsafe CSolroFen_Entity* m_pRessourceEntity;
    unsafe CSolroFen_AppointEntityList* m_pAppointmentList;
    /// <summary>
    /// Row built by LoadDataRow; it stays null until a resource is added with a non-null
    /// description, and ReloadRessource does nothing while it is null.
    /// </summary>
    SolroFen_GridRow m_DataGridRow;
    GridDescription m_description;
    FormLoader m_pLoader;
    string m_csAppointmentFilterFile;
    bool m_IsModified;
    /// <summary>
    /// True only while AddRessource builds the first row; it stays true when the description is
    /// null.
    /// </summary>
    bool m_IsFirstLoad;

    /// <summary>
    /// The appointment list exists from construction on, before any entity is assigned; the entity
    /// pointer is null until AddRessource or NewRessource sets it.
    /// </summary>
    public unsafe CSolroFen_PlanControlRessource(CSolroFen_PlanControlLoaderBase planControlLoader, GridDescription controlDescription, FormLoader pLoader)
    {
        m_PlancontrolLoader = planControlLoader;
        m_pAppointmentList = (CSolroFen_AppointEntityList*)PlusLoader_BasisModule.CreateAppointmentList((CSolroFen_Referenced*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication()), planControlLoader.GetAppointmentEntityDescriptor());
        m_description = controlDescription;
        m_pLoader = pLoader;

        m_pRessourceEntity = null;
    }

    /// <summary>
    /// AddRef keeps the entity alive while this wrapper holds it; Dispose releases that reference.
    /// Without a description no row is built, so m_DataGridRow stays null.
    /// </summary>
    public unsafe void AddRessource(CSolroFen_Entity* pRessourceEntity, string csAppointmentFilterFile, bool bDrawLine)
    {
        m_IsFirstLoad = true;

        m_csAppointmentFilterFile = csAppointmentFilterFile;
        m_pRessourceEntity = pRessourceEntity;

        PlusLoader_BasisModule.AddRef((CSolroFen_Referenced*)pRessourceEntity);

        if (m_description != null)
        {
            AddCachedAppointmentsToList();

            m_DataGridRow = LoadDataRow();
            m_pLoader.AddDataRowNewVersion(m_DataGridRow);

            m_IsFirstLoad = false;
        }
    }

    /// <summary>
    /// Does the same as AddRessource, but takes no reference on the entity and leaves the
    /// first-load flag as it is.
    /// </summary>
    public unsafe void NewRessource(CSolroFen_Entity* pRessourceEntity, string csAppointmentFilterFile, bool bDrawLine)
    {
        m_csAppointmentFilterFile = csAppointmentFilterFile;
        m_pRessourceEntity = pRessourceEntity;

        if (m_description != null)
        {
            AddCachedAppointmentsToList();

            m_DataGridRow = LoadDataRow();
            m_pLoader.AddDataRowNewVersion(m_DataGridRow);
        }
    }

    /// <summary>
    /// Writes the reference cell with the given entity (load false). The form flag is only ever set
    /// to true here, never cleared.
    /// </summary>
    public unsafe void UpdateRessource(CSolroFen_Entity* pRefEntity, int col, PitAttributeValue gridValue)
    {
        LoadOrWriteReferenceCell(col, pRefEntity, gridValue, false);

        if (PlusLoader_BasisModule.HasChanges((CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication())) != 0)
        {
            m_pLoader.DataModified(true);
        }
    }

    public unsafe void UpdateRessource(PitAttributeValue updateValue, int col)
    {
        // Does nothing while no entity is attached.
        if (PlusLoader_BasisModule.IsNullEntity(m_pRessourceEntity) == 0)
        {
            AddOrUpdateCell(m_pRessourceEntity, col, updateValue, false);

            if (PlusLoader_BasisModule.HasChanges((CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication())) != 0)
            {
                m_pLoader.DataModified(true);
            }
        }
    }

    public unsafe void ReloadRessource()
    {
        if (m_DataGridRow != null)
        {
            AddCachedAppointmentsToList();

            if (PlusLoader_BasisModule.IsNullEntity(m_pRessourceEntity) == 0)
            {
                int nCols;
                // LoadDataRow built exactly this many cells, so every index is valid; for example
                // 3 data and 2 object columns give cells 0 to 4, and cell 0 is always the "*"
                // marker.
                int nTotalCols = m_description.DataColumnDescriptionList.Count + m_description.ObjectColumnDescriptionList.Count;

                for (nCols = 0; nCols < nTotalCols; ++nCols)
                {
                    // Each cell's current value is passed with load true, and the value read back
                    // replaces it.
                    m_DataGridRow.CellList[nCols].Value = AddOrUpdateCell(m_pRessourceEntity, nCols, m_DataGridRow.CellList[nCols].Value, true);
                }
            }
        }
    }

    public unsafe void StoreCheck()
    {
        // Only an attached entity that reports no validity is changed: ATTR_VT is set to 1 and the
        // entity is updated.
        if (PlusLoader_BasisModule.IsNullEntity(m_pRessourceEntity) == 0 && PlusLoader_BasisModule.HasValidity(m_pRessourceEntity) == 0)
        {
            PlusLoader_BasisModule.SetAttribute(m_pRessourceEntity, SolroFen_MetadataId.ATTR_VT, 1);
            PlusLoader_BasisModule.UpdateEntity(m_pRessourceEntity);
        }
    }

    public unsafe void FreeRessource()
    {
        if (m_pAppointmentList != null)
        {
            // Release is called only while the count is above zero, so repeated calls do not
            // release beyond the references held.
            if (PlusLoader_BasisModule.GetRefCount((CSolroFen_Referenced*)m_pAppointmentList) > 0)
            {
                PlusLoader_BasisModule.Release((CSolroFen_Referenced*)m_pAppointmentList);
            }
        }
    }

    unsafe void DeleteAppointment(CSolroFen_Entity* pAppEntity)
    {
        // A delete runs only when the entity is non-null, CanDelete allows it and privilege 1 is
        // granted; a refused delete does nothing and reports nothing.
        if (pAppEntity != null)
        {
            if (PlusLoader_BasisModule.CanDelete(pAppEntity) != 0)
            {
                if (PlusLoader_BasisModule.HasPrivilege((CSolroFen_PrivilegeBase*)PlusLoader_BasisModule.GetPrivileges(pAppEntity), 1) != 0)
                {
                    PlusLoader_BasisModule.DeleteEntity(pAppEntity);
                    m_pLoader.DataModified(true);
                }
            }
        }
    }

    public unsafe CSolroFen_Entity* GetEntity()
    {
        return m_pRessourceEntity;
    }

    public unsafe void AddAppointmentEntity(CSolroFen_Entity* pEntity)
    {
        PlusLoader_BasisModule.AddEntity((CSolroFen_EntityList*)m_pAppointmentList, pEntity);
    }

    public void SetModified(bool modified)
    {
        m_IsModified = modified;
    }

    public bool IsModified()
    {
        return m_IsModified;
    }

    /// <summary>
    /// Each extra reference taken here needs its own Release; FreeRessource releases only once per
    /// call.
    /// </summary>
    public unsafe void AddReference()
    {
        PlusLoader_BasisModule.AddRef((CSolroFen_Referenced*)m_pAppointmentList);
    }

    /// <summary>
    /// The cell is appended, so col should equal the row's current cell count; this keeps CellList
    /// indexes aligned with columns as ReloadRessource expects.
    /// </summary>
    unsafe void AddOrUpdateDataCellObject(CSolroFen_Entity* pRessourceEntity, SolroFen_GridRow pitDataRow, int col, PitAttributeValue updateValue)
    {
        SolroFen_GridCell pCell = new SolroFen_GridCell();
        pCell.PidGridRow = pitDataRow;
        pCell.Value = AddOrUpdateCell(pRessourceEntity, col, updateValue, true);

        pitDataRow.CellList.Add(pCell);
    }

    /// <summary>
    /// The load flag is passed to the per-type helper: reading callers pass true and keep the
    /// returned value, while UpdateRessource passes false and discards it.
    /// </summary>
    unsafe PitAttributeValue AddOrUpdateCell(CSolroFen_Entity* pRessourceEntity, int col, PitAttributeValue updateValue, bool load)
    {
        PitAttributeValue GridValue = new PitAttributeValue();

        // Column 0 is a fixed "*" marker with an empty display name and never touches the entity,
        // so edits in it have no effect.
        if (col == 0)
        {
            GridValue.Value = "*";
            GridValue.DisplayName = "";
	        return GridValue;
        }

        // A column type without a case returns the fresh, empty PitAttributeValue; byte columns go
        // through the text helper.
        switch (m_description.GetColumnDescription(col).PitAttributeType)
        {
        case PitAttributeType.PitCheckboxType:
                GridValue = LoadOrWriteCheckboxCell(col, updateValue, load);
                break;
        case PitAttributeType.PitIntType:
                GridValue = LoadOrWriteIntCell(col, updateValue, load);
                break;
        case PitAttributeType.PitDoubleType:
                GridValue = LoadOrWriteDoubleCell(col, updateValue, load);
                break;
        case PitAttributeType.PitStringType:
        case PitAttributeType.PitByteType:
                GridValue = LoadOrWriteTextCell(col, updateValue, load);
                break;
        case PitAttributeType.PitReferenceType:
                // No reference entity is passed on this path; only the UpdateRessource overload
                // supplies one.
                GridValue = LoadOrWriteReferenceCell(col, null, updateValue, load);
                break;
        case PitAttributeType.PitComboboxType:
                GridValue = LoadOrWriteComboboxCell(col, updateValue, load);
                break;
        case PitAttributeType.PitTimeScaleType:
                GridValue = LoadOrWriteTimeScaleCell(col, updateValue, load);
                break;
        }
	return GridValue;
    }

    unsafe SolroFen_GridRow LoadDataRow()
    {
        // Returns null when no entity is attached; otherwise every cell is read from the entity,
        // because updateValue is null.
        if (PlusLoader_BasisModule.IsNullEntity(m_pRessourceEntity) == 0)
        {
            int nCols;
            int nTotalCols = m_description.DataColumnDescriptionList.Count + m_description.ObjectColumnDescriptionList.Count;
            SolroFen_GridRow pRow = new SolroFen_GridRow();

            for (nCols = 0; nCols < nTotalCols; ++nCols)
            {
                SolroFen_GridCell pCell = new SolroFen_GridCell();
                pCell.PidGridRow = pRow;
                pCell.Value = AddOrUpdateCell(m_pRessourceEntity, nCols, null, true);

                pRow.CellList.Add(pCell);
            }

            // Event handlers cast this back to CSolroFen_PlanControlRessource to reach the resource.
            pRow.SolroFenWrapperRessource = this;
            return pRow;
        }

        return null;
    }

    /// <summary>
    /// Releases the appointment list and the reference on the resource entity.
    /// </summary>
    protected virtual unsafe void Dispose(bool disposing)
    {
        FreeRessource();
        if (m_pRessourceEntity != null)
            PlusLoader_BasisModule.Release((CSolroFen_Referenced*)m_pRessourceEntity);
    }

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

}
