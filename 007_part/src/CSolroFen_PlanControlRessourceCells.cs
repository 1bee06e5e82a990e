/*
 * Reads and writes the grid cells of one resource row of the planning board against its native
 * entity, and manages that resource's appointments. Each cell kind has a LoadOrWrite method that
 * writes the grid's value when load is false and then reads the cell back, so the grid shows what
 * the entity really holds after conversion. Time scale cells map a column to a date slot through
 * GetSlotStart and FindAppointment and show the status short name of the slot's appointment,
 * matched against the kernel's status cache. Dates are stored as invariant yyyy-MM-dd text and
 * numbers in invariant format.
 */
using System;
using System.Globalization;
using SelleNo;
using PlanningBoard;

public partial class CSolroFen_PlanControlRessource
{
    // Dates are kept in the entities in this form.
    const string csDateFormat = "yyyy-MM-dd";

    /// <summary>
    /// The entity is deleted only if it is deletable and holds privilege 1; its row then leaves
    /// the grid's row list. Otherwise the row stays.
    /// </summary>
    public unsafe void DeleteRessource(SolroFen_GridRow row)
    {
        // A null entity or one the core reports as not deletable leaves both the row and the data
        // untouched.
        if (PlusLoader_BasisModule.IsNullEntity(m_pRessourceEntity) == 0 && PlusLoader_BasisModule.CanDelete(m_pRessourceEntity) != 0)
        {
            // The privilege number is passed unchanged to the core; without that privilege nothing
            // is deleted and no change is flagged.
            if (PlusLoader_BasisModule.HasPrivilege((CSolroFen_PrivilegeBase*)PlusLoader_BasisModule.GetPrivileges(m_pRessourceEntity), 1) != 0)
            {
                PlusLoader_BasisModule.DeleteEntity(m_pRessourceEntity);
                // The grid row is removed only after the entity delete call, and
                // DataModified(true) tells the loader its data has changed.
                m_pLoader.GridHandler.DeleteDataRow(row);
                m_pLoader.DataModified(true);
            }
        }
    }

    /// <summary>
    /// Moves the appointment in the old column's time slot to the date of the new cell and, on
    /// another resource, into that resource's appointment list. Both rows are re-read.
    /// </summary>
    public unsafe void MoveAppointmentToRessource(CSolroFen_PlanControlRessource newRessource, PitAttributeValue oldValue, int oldCol, PitAttributeValue newValue, int newCol)
    {
        // The appointment is looked up in this resource's own list by the old column's slot; if
        // none is found nothing is written, but both rows are still reloaded below.
        CSolroFen_Entity* pAppEntity = FindAppointment(oldCol);

        if (pAppEntity != null)
        {
            // Only the date part of the new cell value is written, as yyyy-MM-dd in the invariant
            // culture, so any time of day in it is dropped.
            CSolroFen_EntityDescriptor* pAppDescriptor = m_PlancontrolLoader.GetAppointmentEntityDescriptor();

            // The grid puts the date of the new slot into the new cell's value.
            PlusLoader_BasisModule.SetString(pAppEntity, PlusLoader_BasisModule.FindComplexAttribute(pAppDescriptor, m_description.GetColumnDescription(newCol).AppointDateAttribute),
                Convert.ToDateTime(newValue.Value).ToString(csDateFormat, CultureInfo.InvariantCulture));

            // Moving to another resource rewrites the appointment's resource reference, removes it
            // from this list and adds it to the target's list.
            if (newRessource != this)
            {
                PlusLoader_BasisModule.SetReference(pAppEntity, PlusLoader_BasisModule.FindComplexAttribute(pAppDescriptor, m_description.AppointRessourceReferenceName), newRessource.GetEntity());
                PlusLoader_BasisModule.RemoveEntity((CSolroFen_EntityList*)m_pAppointmentList, pAppEntity);
                newRessource.AddAppointmentEntity(pAppEntity);
            }

            // DataModified is raised only when the application context reports pending changes.
            if (PlusLoader_BasisModule.HasChanges((CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication())) != 0)
            {
                m_pLoader.DataModified(true);
            }
        }

        // Both rows are re-read so the old slot and the new slot show the moved appointment or its
        // absence.
        ReloadRessource();
        if (newRessource != this)
        {
            newRessource.ReloadRessource();
        }
    }

    /// <summary>
    /// Adds the appointments the kernel holds that refer to this resource and are not yet in the
    /// list.
    /// </summary>
    unsafe void AddCachedAppointmentsToList()
    {
        CSolroFen_EntityDescriptor* pAppDescriptor = m_PlancontrolLoader.GetAppointmentEntityDescriptor();

        // With no appointment class or a null resource entity there is nothing to match, so the
        // list is left unchanged.
        if (pAppDescriptor == null || PlusLoader_BasisModule.IsNullEntity(m_pRessourceEntity) != 0)
            return;

        CSolroFen_ComplexAttributeDescriptor* pRessourceReference = PlusLoader_BasisModule.FindComplexAttribute(pAppDescriptor, m_description.AppointRessourceReferenceName);
        CSolroFen_EntityList* pCache = PlusLoader_BasisModule.GetCache(pAppDescriptor);
        int nAppointments;

        // The whole kernel cache of the appointment class is scanned; an appointment matches when
        // its resource reference points at this very entity, compared by pointer.
        for (nAppointments = 0; nAppointments < PlusLoader_BasisModule.GetCount(pCache); ++nAppointments)
        {
            CSolroFen_Entity* pAppEntity = PlusLoader_BasisModule.GetAt(pCache, nAppointments);

            if (PlusLoader_BasisModule.GetReference(pAppEntity, pRessourceReference) == m_pRessourceEntity)
            {
                AddAppointmentEntity(pAppEntity);
            }
        }
    }

    unsafe CSolroFen_ComplexAttributeDescriptor* GetColumnAttribute(int col)
    {
        // The column's attribute name is resolved against the resource entity's own descriptor on
        // every call; nothing is cached.
        return PlusLoader_BasisModule.FindComplexAttribute(PlusLoader_BasisModule.GetEntityDescriptor(m_pRessourceEntity), m_description.GetColumnDescription(col).PitAttribute);
    }

    // Each LoadOrWrite method writes updateValue when load is false and then reads the cell
    // back from the entity.

    unsafe PitAttributeValue LoadOrWriteCheckboxCell(int col, PitAttributeValue updateValue, bool load)
    {
        CSolroFen_ComplexAttributeDescriptor* pAttribute = GetColumnAttribute(col);
        bool bValue;

        // Only text that bool.TryParse accepts, such as "True" or "false", is written, as "1" or
        // "0"; other input like "yes" is ignored and the stored value is shown again.
        if (!load && bool.TryParse(Convert.ToString(updateValue.Value), out bValue))
        {
            PlusLoader_BasisModule.SetString(m_pRessourceEntity, pAttribute, bValue ? "1" : "0");
        }

        // Any stored text other than exactly "1", including an empty string, reads back as
        // unchecked.
        bValue = (PlusLoader_BasisModule.GetString(m_pRessourceEntity, pAttribute) == "1");
        return new PitAttributeValue(bValue, "");
    }

    unsafe PitAttributeValue LoadOrWriteIntCell(int col, PitAttributeValue updateValue, bool load)
    {
        CSolroFen_ComplexAttributeDescriptor* pAttribute = GetColumnAttribute(col);
        int nValue;

        if (!load)
        {
            string csValue = Convert.ToString(updateValue.Value).Trim();
            // Empty text clears the attribute and a valid int is stored as trimmed text, so " 42 "
            // stores "42"; text such as "12a" is ignored.
            if (csValue == "" || int.TryParse(csValue, out nValue))
            {
                PlusLoader_BasisModule.SetString(m_pRessourceEntity, pAttribute, csValue);
            }
        }

        // The read-back text serves as both value and display name.
        string csText = PlusLoader_BasisModule.GetString(m_pRessourceEntity, pAttribute);
        return new PitAttributeValue(csText, csText);
    }

    unsafe PitAttributeValue LoadOrWriteDoubleCell(int col, PitAttributeValue updateValue, bool load)
    {
        CSolroFen_ComplexAttributeDescriptor* pAttribute = GetColumnAttribute(col);
        double dValue;

        // The grid shows the user's number format, the entity keeps the invariant one.
        if (!load)
        {
            // Input is parsed in the current culture and stored invariantly: under a German
            // culture "1,5" stores "1.5"; unparsable input is ignored, empty input clears.
            string csValue = Convert.ToString(updateValue.Value).Trim();
            if (csValue == "")
            {
                PlusLoader_BasisModule.SetString(m_pRessourceEntity, pAttribute, "");
            }
            else if (double.TryParse(csValue, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                PlusLoader_BasisModule.SetString(m_pRessourceEntity, pAttribute, dValue.ToString(CultureInfo.InvariantCulture));
            }
        }

        string csText = PlusLoader_BasisModule.GetString(m_pRessourceEntity, pAttribute);
        // Stored invariant text is shown in the current culture, so "1.5" reads back as "1,5";
        // text that does not parse is shown as stored.
        if (double.TryParse(csText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
        {
            csText = dValue.ToString(CultureInfo.CurrentCulture);
        }
        return new PitAttributeValue(csText, csText);
    }

    unsafe PitAttributeValue LoadOrWriteTextCell(int col, PitAttributeValue updateValue, bool load)
    {
        CSolroFen_ComplexAttributeDescriptor* pAttribute = GetColumnAttribute(col);

        if (!load)
        {
            // Text is stored without trimming or checks; a null value becomes an empty string
            // through Convert.ToString.
            PlusLoader_BasisModule.SetString(m_pRessourceEntity, pAttribute, Convert.ToString(updateValue.Value));
        }

        string csText = PlusLoader_BasisModule.GetString(m_pRessourceEntity, pAttribute);
        return new PitAttributeValue(csText, csText);
    }

    unsafe PitAttributeValue LoadOrWriteComboboxCell(int col, PitAttributeValue updateValue, bool load)
    {
        // A combobox cell keeps its chosen text exactly like a text cell.
        return LoadOrWriteTextCell(col, updateValue, load);
    }

    /// <summary>
    /// Only a given entity is written; without one the cell is just read. The value is the
    /// referenced entity's ReferenceAttribute, the display name its ReferenceDisplayname and the
    /// sort value its ReferenceSortAttribute.
    /// </summary>
    unsafe PitAttributeValue LoadOrWriteReferenceCell(int col, CSolroFen_Entity* pRefEntity, PitAttributeValue updateValue, bool load)
    {
        ColumnDescription cd = m_description.GetColumnDescription(col);
        CSolroFen_ComplexAttributeDescriptor* pAttribute = GetColumnAttribute(col);
        PitAttributeValue GridValue = new PitAttributeValue();

        // The reference is set only for a non-null entity; a write without one just reads the
        // cell.
        if (!load && pRefEntity != null)
        {
            PlusLoader_BasisModule.SetReference(m_pRessourceEntity, pAttribute, pRefEntity);
        }

        CSolroFen_Entity* pReferenced = PlusLoader_BasisModule.GetReference(m_pRessourceEntity, pAttribute);
        // With no referenced entity the new PitAttributeValue is returned with its default
        // members.
        if (pReferenced != null)
        {
            CSolroFen_EntityDescriptor* pRefDescriptor = PlusLoader_BasisModule.GetEntityDescriptor(pReferenced);

            // The three attribute names come from the column description and are resolved on the
            // referenced entity's own descriptor.
            GridValue.Value = PlusLoader_BasisModule.GetString(pReferenced, PlusLoader_BasisModule.FindComplexAttribute(pRefDescriptor, cd.ReferenceAttribute));
            GridValue.DisplayName = PlusLoader_BasisModule.GetString(pReferenced, PlusLoader_BasisModule.FindComplexAttribute(pRefDescriptor, cd.ReferenceDisplayname));
            GridValue.ReferenceSortAttributeValue = PlusLoader_BasisModule.GetString(pReferenced, PlusLoader_BasisModule.FindComplexAttribute(pRefDescriptor, cd.ReferenceSortAttribute));
        }
        return GridValue;
    }

    /// <summary>
    /// A time scale cell shows the status short name of the appointment in its slot, and its
    /// value is the slot's date. Writing an empty name deletes that appointment; another name sets
    /// its status, creating the appointment if the slot is empty.
    /// </summary>
    unsafe PitAttributeValue LoadOrWriteTimeScaleCell(int col, PitAttributeValue updateValue, bool load)
    {
        // The slot's appointment is looked up before any write so that a delete or a status change
        // acts on it.
        CSolroFen_Entity* pAppEntity = FindAppointment(col);
        ColumnDescription cd = m_description.GetColumnDescription(col);
        CSolroFen_EntityDescriptor* pAppDescriptor = m_PlancontrolLoader.GetAppointmentEntityDescriptor();
        CSolroFen_ComplexAttributeDescriptor* pStatusReference = PlusLoader_BasisModule.FindComplexAttribute(pAppDescriptor, cd.AppointItemContextMenuReferenceAttribute);
        PitAttributeValue GridValue = new PitAttributeValue();

        // Writing needs the appointment class; without it the cell is only read.
        if (!load && pAppDescriptor != null)
        {
            // The status short name comes from the trimmed display name; a null display name
            // counts as empty and takes the delete branch.
            string csShort = (updateValue.DisplayName == null) ? "" : updateValue.DisplayName.Trim();

            if (csShort == "")
            {
                DeleteAppointment(pAppEntity);
            }
            else
            {
                // The status is matched by short name in the status cache; an unknown name gives
                // null.
                CSolroFen_Entity* pStatus = FindAppointmentStatus(csShort);

                // A new appointment gets the slot's start date as yyyy-MM-dd and a reference to
                // this resource before it joins the list, so FindAppointment finds it for this
                // column.
                if (pAppEntity == null)
                {
                    pAppEntity = PlusLoader_BasisModule.CreateEntity(pAppDescriptor);
                    PlusLoader_BasisModule.SetString(pAppEntity, PlusLoader_BasisModule.FindComplexAttribute(pAppDescriptor, cd.AppointDateAttribute), GetSlotStart(col).ToString(csDateFormat, CultureInfo.InvariantCulture));
                    PlusLoader_BasisModule.SetReference(pAppEntity, PlusLoader_BasisModule.FindComplexAttribute(pAppDescriptor, m_description.AppointRessourceReferenceName), m_pRessourceEntity);
                    AddAppointmentEntity(pAppEntity);
                }
                PlusLoader_BasisModule.SetReference(pAppEntity, pStatusReference, pStatus);
            }
            // The slot is searched again after the write, so a deleted appointment reads as empty
            // and a created one is shown.
            pAppEntity = FindAppointment(col);
        }

        if (pAppEntity != null)
        {
            // The value is the slot start formatted by DateTime.ToString in the current culture,
            // not the stored yyyy-MM-dd form; the display name is the status's short name.
            GridValue.Value = GetSlotStart(col).ToString();
            GridValue.DisplayName = PlusLoader_BasisModule.GetString(PlusLoader_BasisModule.GetReference(pAppEntity, pStatusReference), m_PlancontrolLoader.GetAppointmentStatusShortAttribute());
            // IsInDB is true when the core reports that the appointment is not new.
            GridValue.IsInDB = (PlusLoader_BasisModule.IsNewEntity(pAppEntity) == 0);
        }
        return GridValue;
    }

    DateTime GetSlotStart(int col)
    {
        // The column's Ident is the slot index into the time scale's date list; only the date part
        // of that entry is used.
        return m_description.TimeScale._DateTimeList[Convert.ToInt32(m_description.GetColumnDescription(col).Ident)].Date;
    }

    /// <summary>
    /// The first appointment of this resource dated within the column's slot, which ends where
    /// the next slot or the time scale ends.
    /// </summary>
    unsafe CSolroFen_Entity* FindAppointment(int col)
    {
        ColumnDescription cd = m_description.GetColumnDescription(col);
        int nSlot = Convert.ToInt32(cd.Ident);
        DateTime dtStart = GetSlotStart(col);
        // The slot is half-open: it runs from its own date up to, not including, the next slot's
        // date, or EndDate for the last slot; with slots starting on days 0, 7 and 14, column 1
        // covers days 7 to 13.
        DateTime dtEnd = (nSlot + 1 < m_description.TimeScale._DateTimeList.Count) ? m_description.TimeScale._DateTimeList[nSlot + 1].Date : m_description.TimeScale.EndDate;
        CSolroFen_ComplexAttributeDescriptor* pDateAttribute = PlusLoader_BasisModule.FindComplexAttribute(m_PlancontrolLoader.GetAppointmentEntityDescriptor(), cd.AppointDateAttribute);
        int nAppointments;

        for (nAppointments = 0; nAppointments < PlusLoader_BasisModule.GetCount((CSolroFen_EntityList*)m_pAppointmentList); ++nAppointments)
        {
            CSolroFen_Entity* pAppEntity = PlusLoader_BasisModule.GetAt((CSolroFen_EntityList*)m_pAppointmentList, nAppointments);
            DateTime dtDate;

            // Dates parse in the invariant culture and a date text that does not parse is skipped;
            // when several appointments fall in one slot, list order decides which is returned.
            if (DateTime.TryParse(PlusLoader_BasisModule.GetString(pAppEntity, pDateAttribute), CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDate)
                && dtDate >= dtStart && dtDate < dtEnd)
            {
                return pAppEntity;
            }
        }
        return null;
    }

    unsafe CSolroFen_Entity* FindAppointmentStatus(string csShort)
    {
        // The status class's kernel cache is scanned in order; the first entity whose short name
        // equals csShort exactly, case included, is returned, otherwise null.
        CSolroFen_EntityList* pStatusList = PlusLoader_BasisModule.GetCache(m_PlancontrolLoader.GetAppointmentStatusEntityDescriptor());
        int nStatus;

        for (nStatus = 0; nStatus < PlusLoader_BasisModule.GetCount(pStatusList); ++nStatus)
        {
            CSolroFen_Entity* pStatus = PlusLoader_BasisModule.GetAt(pStatusList, nStatus);

            if (PlusLoader_BasisModule.GetString(pStatus, m_PlancontrolLoader.GetAppointmentStatusShortAttribute()) == csShort)
                return pStatus;
        }
        return null;
    }
}
