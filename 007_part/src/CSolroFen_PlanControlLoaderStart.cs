using System;
using System.Collections.Generic;
using System.Drawing;
using SelleNo;
using PlanningBoard;

public partial class CSolroFen_PlanControlLoader
{
    /// <summary>
    /// The host's entry. The layout is read with the user's settings, the time scale is expanded
    /// and the appointment descriptors are taken from its column. Then one row per entity of the
    /// resource list is built, the board's events are wired and the cells are drawn. Show opens
    /// the board.
    /// </summary>
    public unsafe CSolroFen_PlanControlLoader(string csLayoutFile, string csUserPath, CSolroFen_EntityList* pRessourceEntityList)
    {
        m_pLoader = new FormLoader();
        m_pLoader.LoadUserConfiguration(csUserPath, csLayoutFile);
        m_pLoader.LoadForm(csLayoutFile);
        m_pLoader.InitTimeScale();
        m_description = m_pLoader.GridDescription;
        m_pGridHandler = m_pLoader.GridHandler;

        ColumnDescription pTimeScaleColumn = m_description.GetTimeScaleColumn();
        if (pTimeScaleColumn != null)
        {
            m_pAppointmentClassEntityDescriptor = PlusLoader_BasisModule.FindEntityDescriptor(m_description.TimeScale.PitClassName);
            m_pAppointmentDateAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_pAppointmentClassEntityDescriptor, pTimeScaleColumn.AppointDateAttribute);
            m_pAppointmentReferenceAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_pAppointmentClassEntityDescriptor, m_description.AppointRessourceReferenceName);
            m_pAppointmentStatusReferenceAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_pAppointmentClassEntityDescriptor, pTimeScaleColumn.AppointItemContextMenuReferenceAttribute);
            m_pAppointmentStatusClassEntityDescriptor = PlusLoader_BasisModule.FindEntityDescriptor(pTimeScaleColumn.AppointmentContextMenuClass);
            m_pAppointmentStatusShortAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_pAppointmentStatusClassEntityDescriptor, pTimeScaleColumn.AppointItemContextMenuDisplaynameShortAttribute);

            AddAppointmentTypes(pTimeScaleColumn);
        }

        m_pRessourceEntityList = pRessourceEntityList;
        PlusLoader_BasisModule.AddRef((CSolroFen_Referenced*)m_pRessourceEntityList);
        m_RessourceList = new List<CSolroFen_PlanControlRessource>();

        m_pGridHandler.EvtNewRowSolroFen += new DelegateNativeWrapperNewRowSolroFen(EvtHandlerNewRow);
        m_pGridHandler.EvtCopyRowSolroFen += new DelegateNativeWrapperCopyRowSolroFen(EvtHandlerCopyRow);
        m_pGridHandler.EvtDeleteRowSolroFen += new DelegateNativeWrapperDeleteRowSolroFen(EvtHandlerDeleteRow);
        m_pGridHandler.EvtSaveDataSolroFen += new DelegateNativeWrapperSaveDataSolroFen(EvtHandlerSave);
        m_pGridHandler.EvtRollbackDataSolroFen += new DelegateNativeWrapperRollbackDataSolroFen(EvtHandlerRollback);
        m_pGridHandler.EvtUpdateSolroFenAttribute += new DelegateNativeWrapperUpdateSolroFenAttribute(EvtHandlerUpdateAttribute);
        m_pGridHandler.EvtMultiEditSolroFen += new DelegateNativeWrapperMultiEditSolroFen(EvtHandlerMultiUpdate);
        m_pGridHandler.EvtMultiRowEditSolroFen += new DelegateNativeWrapperMultiRowEditSolroFen(EvtHandlerMultiRowUpdate);
        m_pGridHandler.EvtMoveAppointment += new DelegateNativeWrapperMoveAppointment(EvtHandlerMoveItem);
        m_pGridHandler.EvtSelectEntityDialogSolroFen += new DelegateNativeWrapperSelectEntityDialogSolroFen(EvtHandlerSelectEntityDialog);
        m_pGridHandler.EvtShowEntitySolroFen += new DelegateNativeWrapperShowEntitySolroFen(EvtHandlerShowEntity);

        ReloadRessourceList();
        m_pLoader.LoadCells();
        m_pGridHandler.SetupToolMenu();
    }

    /// <summary>
    /// Shows the board modally; the user's settings are written when it closes.
    /// </summary>
    public void Show()
    {
        m_pLoader.ShowForm();
    }

    /// <summary>
    /// One context menu entry per entity of the status class: the short name is the cell text,
    /// the long name the menu text, the colour attribute the cell colour.
    /// </summary>
    unsafe void AddAppointmentTypes(ColumnDescription pTimeScaleColumn)
    {
        if (m_pAppointmentStatusClassEntityDescriptor == null)
            return;

        CSolroFen_ComplexAttributeDescriptor* pLongAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_pAppointmentStatusClassEntityDescriptor, pTimeScaleColumn.AppointItemContextMenuDisplaynameLongAttribute);
        CSolroFen_ComplexAttributeDescriptor* pColorAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_pAppointmentStatusClassEntityDescriptor, pTimeScaleColumn.AppointItemContextMenuColorAttribute);
        CSolroFen_EntityList* pStatusList = PlusLoader_BasisModule.GetCache(m_pAppointmentStatusClassEntityDescriptor);
        int nStatus;

        for (nStatus = 0; nStatus < PlusLoader_BasisModule.GetCount(pStatusList); ++nStatus)
        {
            CSolroFen_Entity* pStatus = PlusLoader_BasisModule.GetAt(pStatusList, nStatus);
            AppointmentContextMenuItem item = new AppointmentContextMenuItem();

            item.ID = nStatus;
            item.Item = PlusLoader_BasisModule.GetString(pStatus, m_pAppointmentStatusShortAttribute);
            item.DisplayName = PlusLoader_BasisModule.GetString(pStatus, pLongAttribute);
            item.BackColor = ColorTranslator.FromHtml(PlusLoader_BasisModule.GetString(pStatus, pColorAttribute));
            item.IsDefault = (item.Item == pTimeScaleColumn.AppointItemContextMenuDefaultDisplaynameShort);
            m_description.AddContextMenuItem(item);
        }
    }

    /// <summary>
    /// One wrapper and one row per entity of the resource list.
    /// </summary>
    unsafe void LoadRessources(bool bDrawLine)
    {
        int nRessources;

        for (nRessources = 0; nRessources < PlusLoader_BasisModule.GetCount(m_pRessourceEntityList); ++nRessources)
        {
            CSolroFen_PlanControlRessource pRessource = new CSolroFen_PlanControlRessource(this, m_description, m_pLoader);

            pRessource.AddRessource(PlusLoader_BasisModule.GetAt(m_pRessourceEntityList, nRessources), m_csAppointmentFilterFile, bDrawLine);
            m_RessourceList.Add(pRessource);
        }
    }

    /// <summary>
    /// Gives every resource its validity, then writes all changes of the application context.
    /// </summary>
    unsafe bool Store()
    {
        int nRessources;

        for (nRessources = 0; nRessources < m_RessourceList.Count; ++nRessources)
        {
            m_RessourceList[nRessources].StoreCheck();
        }

        return PlusLoader_BasisModule.Store((CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication())) != 0;
    }

    /// <summary>
    /// Writes the value into the column of every row that belongs to a resource and re-reads the
    /// rows; the caller repaints them. A reference column gets the entity chosen in one select
    /// dialog for the column's class; cancelling it writes nothing.
    /// </summary>
    unsafe void MultiRowUpdate(PitAttributeValue attrVal, List<SolroFen_GridRow> rowList, int col)
    {
        int nRows;
        CSolroFen_Entity* pRefEntity = null;
        ColumnDescription cd = m_description.GetColumnDescription(col);

        if (cd.PitAttributeType == PitAttributeType.PitReferenceType)
        {
            pRefEntity = PlusLoader_Dialogs.SelectEntity(PlusLoader_BasisModule.FindEntityDescriptor(cd.ReferenceSelectEntityInfo.ClassName), cd.ReferenceSelectEntityInfo.Title);
            if (pRefEntity == null)
                return;
        }

        for (nRows = 0; nRows < rowList.Count; ++nRows)
        {
            CSolroFen_PlanControlRessource pRessource = (CSolroFen_PlanControlRessource)rowList[nRows].SolroFenWrapperRessource;

            if (pRessource != null)
            {
                if (pRefEntity != null)
                    pRessource.UpdateRessource(pRefEntity, col, attrVal);
                else
                    pRessource.UpdateRessource(attrVal, col);
                pRessource.ReloadRessource();
            }
        }
    }

    /// <summary>
    /// A new entity of the layout's object class gets a row; like a copy it joins the resource
    /// entity list.
    /// </summary>
    unsafe void EvtHandlerNewRow()
    {
        CSolroFen_Entity* pRessourceEntity = PlusLoader_BasisModule.CreateEntity(PlusLoader_BasisModule.FindEntityDescriptor(m_description.ObjectPitClass));

        if (PlusLoader_BasisModule.IsNullEntity(pRessourceEntity) == 0)
        {
            CSolroFen_PlanControlRessource pSolroFen_PlanControlRessourceWrapper = new CSolroFen_PlanControlRessource(this, m_description, m_pLoader);

            pSolroFen_PlanControlRessourceWrapper.NewRessource(pRessourceEntity, m_csAppointmentFilterFile, true);
            m_RessourceList.Add(pSolroFen_PlanControlRessourceWrapper);
            PlusLoader_BasisModule.AddEntity(m_pRessourceEntityList, pRessourceEntity);
            m_pLoader.DataModified(true);

            m_pLoader.GridHandler.ReloadGrid();
        }
    }

    /// <summary>
    /// The core's select dialog over the reference column's class; the chosen entity is written
    /// into the row's reference attribute.
    /// </summary>
    unsafe void EvtHandlerSelectEntityDialog(SolroFen_GridCell cell)
    {
        CSolroFen_PlanControlRessource pRessource = (CSolroFen_PlanControlRessource)cell.PidGridRow.SolroFenWrapperRessource;
        SelectEntityInfo info = m_description.GetColumnDescription(cell.Cell.Column.Index).ReferenceSelectEntityInfo;

        if (pRessource != null)
        {
            CSolroFen_Entity* pRefEntity = PlusLoader_Dialogs.SelectEntity(PlusLoader_BasisModule.FindEntityDescriptor(info.ClassName), info.Title);

            if (pRefEntity != null)
            {
                pRessource.UpdateRessource(pRefEntity, cell.Cell.Column.Index, cell.Value);
                pRessource.ReloadRessource();

                UpdateGrid(cell.PidGridRow, cell.Cell.Column.Index);
            }
        }
    }

    /// <summary>
    /// The core's entity dialog for the row's resource.
    /// </summary>
    unsafe void EvtHandlerShowEntity(SolroFen_GridCell cell)
    {
        CSolroFen_PlanControlRessource pRessource = (CSolroFen_PlanControlRessource)cell.PidGridRow.SolroFenWrapperRessource;

        if (pRessource != null)
        {
            PlusLoader_Dialogs.ShowEntity(pRessource.GetEntity());
        }
    }
}
