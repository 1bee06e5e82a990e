/*
 * Drives the planning board end to end. A static constructor registers the classes and the fixed
 * status and location rows once. Each test then creates its resources and appointments through
 * PlusLoader_BasisModule, and Open commits them and builds the board. The test then acts through
 * the grid handler's public methods, or invokes private event fields by reflection. Results are
 * read back both from the native entities and from the rows' cell values. Each Open uses a new
 * temporary user directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelleNo;
using Xunit;

/// <summary>
/// The planning board as the native host drives it: the kernel stand-in holds the resources and
/// their appointments, CSolroFen_PlanControlLoader builds the board from Data/Plantafel.xml, and
/// the board's events reach the loader through the grid handler. Columns: 0 "*", 1 Name,
/// 2 Abteilung, 3 Standort, 4 Stunden, 5 Satz, 6 Aktiv, then one per week from 2026-12-07
/// (weeks start on the culture's first weekday, so test dates lie mid-week).
/// </summary>
public unsafe class PlanControlTests
{
    /// <summary>
    /// These are indexes into a row's CellList. The week constants continue from 7 with one column
    /// per week, so index 10 is three weeks after the first week column.
    /// </summary>
    const int NAME = 1, ABTEILUNG = 2, STANDORT = 3, STUNDEN = 4, SATZ = 5, AKTIV = 6, WEEK_DEC_07 = 7, WEEK_DEC_14 = 8, WEEK_DEC_28 = 10;
    /// <summary>
    /// The path is resolved from the test binary's directory, so Data/Plantafel.xml must be copied
    /// to the output.
    /// </summary>
    static readonly string Layout = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Plantafel.xml");
    /// <summary>
    /// These class descriptors are registered once in the static constructor and shared by every
    /// test.
    /// </summary>
    static readonly CSolroFen_EntityDescriptor* Ressource, Termin, Terminstatus, Standort;
    /// <summary>
    /// The two Standort rows: NewRessource places every resource in Halle1, and the reference tests
    /// move resources to Halle2.
    /// </summary>
    static readonly CSolroFen_Entity* Halle1, Halle2;

    static PlanControlTests()
    {
        // NewAppointment finds status rows by their Kurz value, so the U and K rows must exist
        // before any test runs.
        Terminstatus = Kernel.Metadata.AddEntity("Terminstatus", "Terminstatus", "Terminstatus");
        Kernel.Metadata.AddAttribute(Terminstatus, "Kurz", "Kurz", null, 0);
        Kernel.Metadata.AddAttribute(Terminstatus, "Name", "Name", null, 0);
        Kernel.Metadata.AddAttribute(Terminstatus, "Farbe", "Farbe", null, 0);
        Standort = Kernel.Metadata.AddEntity("Standort", "Standort", "Standorte");
        Kernel.Metadata.AddAttribute(Standort, "Name", "Name", null, 0);
        Ressource = Kernel.Metadata.AddEntity("Ressource", "Ressource", "Ressourcen");
        // Name is the only needed attribute of Ressource, which is why saving a new row without a
        // name keeps the edits pending.
        Kernel.Metadata.AddAttribute(Ressource, "Name", "Name", null, 0)->bNeeded = 1;
        foreach (string csAttribute in new[] { "Abteilung", "Stunden", "Satz", "Aktiv" })
            Kernel.Metadata.AddAttribute(Ressource, csAttribute, csAttribute, null, 0);
        // The last argument gives the foreign class, which makes Standort a reference attribute.
        Kernel.Metadata.AddAttribute(Ressource, "Standort", "Standort", null, 0, Standort);
        Termin = Kernel.Metadata.AddEntity("Termin", "Termin", "Termine");
        Kernel.Metadata.AddAttribute(Termin, "Ressource", "Ressource", null, 0, Ressource);
        Kernel.Metadata.AddAttribute(Termin, "Datum", "Datum", null, 0);
        Kernel.Metadata.AddAttribute(Termin, "Status", "Status", null, 0, Terminstatus);

        New(Terminstatus, "Kurz", "U", "Name", "Urlaub", "Farbe", "LightGreen");
        New(Terminstatus, "Kurz", "K", "Name", "Krank", "Farbe", "Salmon");
        Halle1 = New(Standort, "Name", "Halle 1");
        Halle2 = New(Standort, "Name", "Halle 2");
        // Stores the fixed rows so that each test starts from a committed state.
        Commit();
    }

    #region kernel and board helpers
    static CSolroFen_ComplexAttributeDescriptor* Attr(CSolroFen_EntityDescriptor* pClass, string csName)
    {
        // Resolves an attribute name, including a dotted one such as Status.Kurz, to a path on the
        // class.
        return Kernel.Metadata.FindComplexAttribute(pClass, csName);
    }

    static CSolroFen_Entity* New(CSolroFen_EntityDescriptor* pClass, params string[] values)
    {
        CSolroFen_Entity* p = PlusLoader_BasisModule.CreateEntity(pClass);
        // The values come in pairs: an attribute name at an even index, followed by the string to
        // set for it.
        for (int i = 0; i < values.Length; i += 2)
            PlusLoader_BasisModule.SetString(p, Attr(pClass, values[i]), values[i + 1]);
        return p;
    }

    static CSolroFen_Entity* NewRessource(string csName, string csAbteilung)
    {
        // Every resource gets the same hours, rate and active flag, so rows differ only by name
        // and department.
        CSolroFen_Entity* p = New(Ressource, "Name", csName, "Abteilung", csAbteilung, "Stunden", "38", "Satz", "41.5", "Aktiv", "1");
        PlusLoader_BasisModule.SetReference(p, Attr(Ressource, "Standort"), Halle1);
        return p;
    }

    static CSolroFen_Entity* NewAppointment(CSolroFen_Entity* pRessource, string csDate, string csStatus)
    {
        CSolroFen_Entity* p = New(Termin, "Datum", csDate);
        PlusLoader_BasisModule.SetReference(p, Attr(Termin, "Ressource"), pRessource);
        CSolroFen_EntityList* pStatus = PlusLoader_BasisModule.GetCache(Terminstatus);
        // Scans the cached Terminstatus rows for the one whose Kurz matches; with no match, the
        // appointment gets no status.
        for (int i = 0; i < PlusLoader_BasisModule.GetCount(pStatus); i++)
            if (PlusLoader_BasisModule.GetString(PlusLoader_BasisModule.GetAt(pStatus, i), Attr(Terminstatus, "Kurz")) == csStatus)
                PlusLoader_BasisModule.SetReference(p, Attr(Termin, "Status"), PlusLoader_BasisModule.GetAt(pStatus, i));
        return p;
    }

    static CSolroFen_ApplicationContext* Context()
    {
        // This is the context whose Store and HasChanges cover every pending change the tests
        // make.
        return (CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication());
    }

    static void Commit()
    {
        // Store returns 1 on success, and any other result fails the test right here.
        Assert.Equal(1, PlusLoader_BasisModule.Store(Context()));
    }

    static CSolroFen_EntityList* List(params IntPtr[] entities)
    {
        // The list is created for Ressource, so rows added on the board add Ressource entities to
        // it.
        CSolroFen_EntityList* pList = PlusLoader_BasisModule.CreateEntityList(Ressource);
        foreach (IntPtr p in entities)
            PlusLoader_BasisModule.AddEntity(pList, (CSolroFen_Entity*)p);
        return pList;
    }

    /// <summary>
    /// Commits what the test set up (the host's data comes from the database) and opens the
    /// board over the list.
    /// </summary>
    static SolroFen_GridHandler Open(CSolroFen_EntityList* pList)
    {
        // Committing first means HasChanges afterwards reflects only what the board itself
        // changed.
        Commit();
        // A new, empty directory on each call, so no file left by an earlier board is found there.
        string csUserPath = Path.Combine(Path.GetTempPath(), "PlanControlTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(csUserPath);
        var loader = new CSolroFen_PlanControlLoader(Layout, csUserPath, pList);
        // The loader does not expose its grid handler, so the private m_pLoader field is read by
        // reflection to reach the FormLoader that holds it.
        return ((FormLoader)typeof(CSolroFen_PlanControlLoader).GetField("m_pLoader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loader)).GridHandler;
    }

    static SolroFen_GridRow Row(SolroFen_GridHandler handler, string csName)
    {
        // Single throws when no row or several rows carry the name, so a name passed here must be
        // unique on the board.
        return handler.Rows.Single(row => (string)row.CellList[NAME].Value.Value == csName);
    }

    static CSolroFen_Entity* Entity(SolroFen_GridRow row)
    {
        // Each row's wrapper resource carries the native entity the row was built from.
        return ((CSolroFen_PlanControlRessource)row.SolroFenWrapperRessource).GetEntity();
    }

    static string Value(CSolroFen_Entity* p, string csAttribute)
    {
        return PlusLoader_BasisModule.GetString(p, Attr(PlusLoader_BasisModule.GetEntityDescriptor(p), csAttribute));
    }

    /// <summary>
    /// Where the week of a time scale column starts depends on the culture's first weekday.
    /// </summary>
    static string SlotStart(SolroFen_GridHandler handler, int col)
    {
        // The time scale list starts at the first week column, hence the offset; the date is
        // formatted the way the tests compare Datum values.
        return handler.GridDescription.TimeScale._DateTimeList[col - WEEK_DEC_07].ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// Raises a grid handler event whose raising method asks the user first.
    /// </summary>
    static void Raise(SolroFen_GridHandler handler, string csEvent, params object[] args)
    {
        ((Delegate)typeof(SolroFen_GridHandler).GetField(csEvent, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler)).DynamicInvoke(args);
    }

    /// <summary>
    /// The user types a value into the display cell.
    /// </summary>
    static void Edit(SolroFen_GridHandler handler, SolroFen_GridRow row, int col, object value)
    {
        // Sets the display cell first and then calls the change handler as the grid would, so the
        // handler reads the new value from the cell.
        row.CellList[col].Cell.Value = value;
        handler.GridCellValueChanged(row.CellList[col].Cell);
    }

    /// <summary>
    /// Once the select dialog is open, chooses the entry with the text, or cancels without one.
    /// </summary>
    static void AnswerSelectDialog(string csChoice)
    {
        // A WinForms timer ticks on the UI thread while the modal dialog pumps its messages, which
        // lets the answer arrive while the dialog call has not returned. The timer must therefore
        // be started before the dialog opens.
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // Ticks that come before the dialog is shown find no modal form and wait for the next
            // tick.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            if (dialog == null)
                return;
            // The timer stops before answering, so the answer is given only once.
            timer.Stop();
            ListBox list = dialog.Controls.OfType<ListBox>().Single();
            // For a null choice, the code looks up an empty entry and then closes the dialog with
            // Cancel.
            list.SelectedIndex = list.Items.IndexOf(csChoice ?? "");
            dialog.DialogResult = (csChoice == null) ? DialogResult.Cancel : DialogResult.OK;
        };
        timer.Start();
    }
    #endregion

    [Fact]
    public void Board_HasARowPerResourceEntity_WithItsAttributesAndAppointments()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_Entity* pBerta = NewRessource("Berta", "Lager");
        NewAppointment(pAnton, "2026-12-15", "U");
        NewAppointment(NewRessource("Carl", "Lager"), "2026-12-15", "K");  // not on the board

        // Only Anton and Berta are in the list, so Carl's committed appointment must not appear on
        // the board.
        SolroFen_GridHandler handler = Open(List((IntPtr)pAnton, (IntPtr)pBerta));

        // The order of the rows is not fixed, hence the sort.
        Assert.Equal(new[] { "Anton", "Berta" }, handler.Rows.Select(row => (string)row.CellList[NAME].Value.Value).OrderBy(s => s));
        SolroFen_GridRow anton = Row(handler, "Anton");
        // Column 0 holds a fixed marker.
        Assert.Equal("*", anton.CellList[0].Value.Value);
        Assert.Equal("Montage", anton.CellList[ABTEILUNG].Value.DisplayName);
        Assert.Equal("Halle 1", anton.CellList[STANDORT].Value.DisplayName);
        Assert.Equal("38", anton.CellList[STUNDEN].Value.Value);
        // The values come back typed by column: hours and rate as strings, the rate in the current
        // culture's decimal form, and Aktiv as a bool taken from the stored 1.
        Assert.Equal(41.5.ToString(), anton.CellList[SATZ].Value.Value);
        Assert.Equal(true, anton.CellList[AKTIV].Value.Value);
        // The appointment falls inside this column's week, so the cell shows the status Kurz and
        // is marked as already in the database.
        Assert.Equal("U", anton.CellList[WEEK_DEC_14].Value.DisplayName);
        Assert.True(anton.CellList[WEEK_DEC_14].Value.IsInDB);
        // A week without an appointment shows an empty string, not null.
        Assert.Equal("", Row(handler, "Berta").CellList[WEEK_DEC_14].Value.DisplayName);
        // drawn: one group per department, the display cells show the values
        Assert.Equal(2, handler.RowGroups.Count);
        // Cell.Value is the drawn display cell, which was filled when the board was built.
        Assert.Equal("Anton", anton.CellList[NAME].Cell.Value);
    }

    [Fact]
    public void NewCopyAndDelete_ChangeTheResourceListAndTheRows()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_EntityList* pList = List((IntPtr)pAnton);
        SolroFen_GridHandler handler = Open(pList);

        // NewRow adds both a row and a new entity at the end of the list.
        handler.NewRow();
        Assert.Equal(2, handler.Rows.Count);
        Assert.Equal(2, PlusLoader_BasisModule.GetCount(pList));
        Assert.Equal(1, PlusLoader_BasisModule.IsNewEntity(PlusLoader_BasisModule.GetAt(pList, 1)));

        // The copy appends a third entity with the source's values, Name included, so two rows now
        // read Anton.
        Raise(handler, "EvtCopyRowSolroFen", Row(handler, "Anton"));
        Assert.Equal(3, PlusLoader_BasisModule.GetCount(pList));
        CSolroFen_Entity* pCopy = PlusLoader_BasisModule.GetAt(pList, 2);
        Assert.Equal("Montage", Value(pCopy, "Abteilung"));
        Assert.Equal(2, handler.Rows.Count(row => (string)row.CellList[NAME].Value.Value == "Anton"));

        // The row is found by its entity, not by name, because the copy also reads Anton.
        Raise(handler, "EvtDeleteRowSolroFen", handler.Rows.First(row => Entity(row) == pAnton));
        // Deleting removes the row and the list entry, marks the entity bDeleted, and leaves the
        // deletion pending in the context.
        Assert.Equal(2, handler.Rows.Count);
        Assert.Equal(2, PlusLoader_BasisModule.GetCount(pList));
        Assert.Equal(1, pAnton->bDeleted);
        Assert.Equal(1, PlusLoader_BasisModule.HasChanges(Context()));
        PlusLoader_BasisModule.DeleteEntity(PlusLoader_BasisModule.GetAt(pList, 0));  // the nameless new one, which no Store takes
    }

    [Fact]
    public void Delete_WithoutTheDeletePrivilege_KeepsEntityAndRow()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        // Every privilege bit except bit 1 stays set, and the delete checks that bit.
        pAnton->m_Privileges.nPrivileges = ~(1 << 1);
        SolroFen_GridHandler handler = Open(List((IntPtr)pAnton));

        // The event is refused without any effect: no deletion mark, no row removed and nothing
        // pending.
        Raise(handler, "EvtDeleteRowSolroFen", Row(handler, "Anton"));

        Assert.Equal(0, pAnton->bDeleted);
        Assert.Single(handler.Rows);
        Assert.Equal(0, PlusLoader_BasisModule.HasChanges(Context()));
    }

    [Fact]
    public void Save_StoresAndReloads_ButKeepsTheEditsWhileANeededValueIsMissing()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_EntityList* pList = List((IntPtr)pAnton);
        SolroFen_GridHandler handler = Open(pList);
        // The reference count is taken while the board's rows hold the entity, to compare with the
        // count after the reload.
        int nRefs = PlusLoader_BasisModule.GetRefCount((CSolroFen_Referenced*)pAnton);
        handler.NewRow();
        // The new row is the only one with an empty name.
        SolroFen_GridRow newRow = handler.Rows.Single(row => (string)row.CellList[NAME].Value.Value == "");

        // the new resource has no name, which the class needs: nothing is stored or reloaded
        handler.SaveData();
        Assert.Equal(1, PlusLoader_BasisModule.HasChanges(Context()));
        Assert.Contains(newRow, handler.Rows);

        Edit(handler, newRow, NAME, "Dora");
        handler.SaveData();
        // Once the needed Name is set, SaveData stores everything and the context has no pending
        // changes.
        Assert.Equal(0, PlusLoader_BasisModule.HasChanges(Context()));
        CSolroFen_Entity* pDora = PlusLoader_BasisModule.GetAt(pList, 1);
        // After storing, the entity is no longer new and has a validity.
        Assert.Equal(0, PlusLoader_BasisModule.IsNewEntity(pDora));
        Assert.Equal(1, PlusLoader_BasisModule.HasValidity(pDora));
        // rows rebuilt from the entities
        Assert.DoesNotContain(newRow, handler.Rows);
        Assert.True(Entity(Row(handler, "Dora")) == pDora);
        // the old rows' references are released
        Assert.Equal(nRefs, PlusLoader_BasisModule.GetRefCount((CSolroFen_Referenced*)pAnton));
    }

    [Fact]
    public void Rollback_DiscardsThePendingEdits_AndReloadsTheRows()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_Entity* pBerta = NewRessource("Berta", "Lager");
        CSolroFen_EntityList* pList = List((IntPtr)pAnton, (IntPtr)pBerta);
        SolroFen_GridHandler handler = Open(pList);
        SolroFen_GridRow before = Row(handler, "Anton");
        // Three kinds of pending change are set up here: an edited value, a deletion and a new
        // row. The rollback must undo all three.
        Edit(handler, before, STUNDEN, "20");
        Raise(handler, "EvtDeleteRowSolroFen", Row(handler, "Berta"));
        handler.NewRow();

        handler.RollbackData();

        Assert.Equal("38", Value(pAnton, "Stunden"));
        Assert.Equal(0, PlusLoader_BasisModule.HasChanges(Context()));
        // The new row's entity is gone and Berta is back, so the list again holds two entries.
        Assert.Equal(2, PlusLoader_BasisModule.GetCount(pList));
        Assert.Equal(new[] { "Anton", "Berta" }, handler.Rows.Select(row => (string)row.CellList[NAME].Value.Value).OrderBy(s => s));
        Assert.Equal("38", Row(handler, "Anton").CellList[STUNDEN].Value.Value);
        // Rows are rebuilt rather than reset, so the row object is a different one.
        Assert.NotSame(before, Row(handler, "Anton"));
    }

    [Fact]
    public void EditedCells_ReachTheEntity()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        SolroFen_GridHandler handler = Open(List((IntPtr)pAnton));
        SolroFen_GridRow anton = Row(handler, "Anton");

        Edit(handler, anton, STUNDEN, "40");
        // The rate is typed in the current culture's form but stored with a point.
        Edit(handler, anton, SATZ, 12.25.ToString());
        // An unchecked Aktiv cell is stored as 0.
        Edit(handler, anton, AKTIV, false);
        Edit(handler, anton, STUNDEN, "vierzig");   // digits only: not written
        Assert.Equal("40", Value(pAnton, "Stunden"));
        Assert.Equal("12.25", Value(pAnton, "Satz"));
        Assert.Equal("0", Value(pAnton, "Aktiv"));

        // a reference chosen for the row
        ((CSolroFen_PlanControlRessource)anton.SolroFenWrapperRessource).UpdateRessource(Halle2, STANDORT, anton.CellList[STANDORT].Value);
        // UpdateRessource writes the chosen entity into the reference attribute behind the column.
        Assert.True(PlusLoader_BasisModule.GetReference(pAnton, Attr(Ressource, "Standort")) == Halle2);

        // an appointment type put into an empty week creates the appointment, removing it deletes it
        anton.CellList[WEEK_DEC_14].Value.DisplayName = "K";
        // Setting a status Kurz in an empty week and raising the change creates a Termin for the
        // row's resource at the start of that week.
        handler.GridCellValueChanged(anton.CellList[WEEK_DEC_14].Cell);
        CSolroFen_EntityList* pTermine = PlusLoader_BasisModule.GetCache(Termin);
        // The new appointment is the last entry in the Termin cache.
        CSolroFen_Entity* pTermin = PlusLoader_BasisModule.GetAt(pTermine, PlusLoader_BasisModule.GetCount(pTermine) - 1);
        Assert.True(PlusLoader_BasisModule.GetReference(pTermin, Attr(Termin, "Ressource")) == pAnton);
        // The date is the week's start taken from the time scale, not a day within the week.
        Assert.Equal(SlotStart(handler, WEEK_DEC_14), Value(pTermin, "Datum"));
        Assert.Equal("K", PlusLoader_BasisModule.GetString(pTermin, Attr(Termin, "Status.Kurz")));
        Assert.Equal("K", anton.CellList[WEEK_DEC_14].Value.DisplayName);
        // The appointment is not in the database until the next store.
        Assert.False(anton.CellList[WEEK_DEC_14].Value.IsInDB);

        anton.CellList[WEEK_DEC_14].Value.DisplayName = "";
        handler.GridCellValueChanged(anton.CellList[WEEK_DEC_14].Cell);
        // Clearing the cell marks the appointment deleted instead of removing it from the cache.
        Assert.Equal(1, pTermin->bDeleted);
        Assert.Equal("", anton.CellList[WEEK_DEC_14].Value.DisplayName);
    }

    [Fact]
    public void MultiRowEdit_WritesEveryRow_AndRegroups()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_Entity* pBerta = NewRessource("Berta", "Lager");
        SolroFen_GridHandler handler = Open(List((IntPtr)pAnton, (IntPtr)pBerta));
        // Before the edit, two departments give two groups.
        Assert.Equal(2, handler.RowGroups.Count);

        // The event arguments are the new value, the rows to write to and the column index.
        Raise(handler, "EvtMultiRowEditSolroFen", new PitAttributeValue("Versand", "Versand"), handler.Rows.ToList(), ABTEILUNG);

        Assert.Equal("Versand", Value(pAnton, "Abteilung"));
        Assert.Equal("Versand", Value(pBerta, "Abteilung"));
        // All rows now share one department, so the board regroups them into a single group.
        Assert.Single(handler.RowGroups);
    }

    [Fact]
    public void GroupReferenceEdit_WritesTheChosenEntityIntoEveryRow_AndCancelWritesNothing()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_Entity* pBerta = NewRessource("Berta", "Montage");
        SolroFen_GridHandler handler = Open(List((IntPtr)pAnton, (IntPtr)pBerta));
        // Both resources share their department, so there is a single group, whose Row carries the
        // group's cells.
        SolroFen_GridRowGroup group = handler.RowGroups.Single();

        // the select dialog lists the locations: Halle 2 is chosen
        AnswerSelectDialog("Halle 2");
        // The answer was armed before this call because OpenSelectEntityDialog blocks until the
        // dialog closes.
        handler.OpenSelectEntityDialog(group.Row.CellList[STANDORT].Cell);

        Assert.True(PlusLoader_BasisModule.GetReference(pAnton, Attr(Ressource, "Standort")) == Halle2);
        Assert.True(PlusLoader_BasisModule.GetReference(pBerta, Attr(Ressource, "Standort")) == Halle2);
        // The rows' display values change along with the references.
        Assert.Equal("Halle 2", Row(handler, "Berta").CellList[STANDORT].Value.DisplayName);

        AnswerSelectDialog(null);
        // The cancel answer is armed for the multi-row edit with an empty value, after which Anton
        // still refers to Halle2.
        Raise(handler, "EvtMultiRowEditSolroFen", new PitAttributeValue(), handler.Rows.ToList(), STANDORT);
        Assert.True(PlusLoader_BasisModule.GetReference(pAnton, Attr(Ressource, "Standort")) == Halle2);
    }

    [Fact]
    public void MovedAppointment_ReachesTheEntity()
    {
        CSolroFen_Entity* pAnton = NewRessource("Anton", "Montage");
        CSolroFen_Entity* pBerta = NewRessource("Berta", "Montage");
        // This appointment falls within the week of the WEEK_DEC_14 column.
        CSolroFen_Entity* pTermin = NewAppointment(pAnton, "2026-12-16", "U");
        SolroFen_GridHandler handler = Open(List((IntPtr)pAnton, (IntPtr)pBerta));
        SolroFen_GridRow anton = Row(handler, "Anton"), berta = Row(handler, "Berta");

        // MoveItem takes the source cell and the target cell; the target's row and week decide the
        // new resource and date.
        handler.MoveItem((SolroFen_GridDisplayCalandarItemCell)anton.CellList[WEEK_DEC_14].Cell, (SolroFen_GridDisplayCalandarItemCell)berta.CellList[WEEK_DEC_28].Cell);

        Assert.True(PlusLoader_BasisModule.GetReference(pTermin, Attr(Termin, "Ressource")) == pBerta);
        // The date becomes the start of the target week, not the old weekday carried over.
        Assert.Equal(SlotStart(handler, WEEK_DEC_28), Value(pTermin, "Datum"));
        Assert.Equal("", anton.CellList[WEEK_DEC_14].Value.DisplayName);
        Assert.Equal("U", berta.CellList[WEEK_DEC_28].Value.DisplayName);
    }

    [Fact]
    public void PitDataRow_AddedThroughFormLoader_AppearsInTheMainFormGrid()
    {
        // This test uses FormLoader on its own, without the host loader or any native entities.
        var loader = new FormLoader();
        loader.LoadForm(Layout);
        MainForm form = loader.LoadMainForm();
        int headerRows = form.GetGrid().RowsCount;
        var row = new PitDataRow { _pitEntityID = "7" };
        // One empty value per column, object columns first and then data columns, so the same
        // column constants index the row.
        for (int col = 0; col < loader.GridDescription.ObjectColumnDescriptionList.Count + loader.GridDescription.DataColumnDescriptionList.Count; col++)
            row._ColList.Add(new PitAttributeValue(null, ""));
        row._ColList[NAME] = new PitAttributeValue("Emil", "Emil");
        row._ColList[ABTEILUNG] = new PitAttributeValue("Lager", "Lager");

        loader.AddDataRow(row, 0);

        SourceGrid.Grid grid = form.GetGrid();
        // AddDataRow records the grid row index in _GridRow, which the cell lookups below use.
        Assert.True(grid.RowsCount > headerRows);
        Assert.Equal("Emil", grid[row._GridRow, NAME].Value);
        Assert.Equal("Lager", grid[row._GridRow, ABTEILUNG].Value);
        // UpdateDataRow returns the row's ToString text.
        Assert.Equal(row.ToString(), loader.UpdateDataRow(row));

        // a row clicked in row selection mode is copied
        string copied = null;
        loader.EvtCopyRow += id => copied = id;
        grid.SelectionMode = SourceGrid.GridSelectionMode.Row;
        // The click lands five pixels inside the bottom-right corner of the new row's NAME cell,
        // found by summing the column widths and row heights before it.
        var click = new MouseEventArgs(MouseButtons.Left, 1, Enumerable.Range(0, NAME + 1).Sum(c => grid.Columns[c].Width) - 5,
            Enumerable.Range(0, row._GridRow + 1).Sum(r => grid.Rows[r].Height) - 5, 0);
        // OnMouseDown and OnMouseUp are protected on Control, so they are invoked by reflection to
        // select the row as a real click would.
        foreach (string csMethod in new[] { "OnMouseDown", "OnMouseUp" })
            typeof(Control).GetMethod(csMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
        // CopyRow raises EvtCopyRow with the _pitEntityID of the selected row.
        loader.CopyRow();
        Assert.Equal("7", copied);
    }
}
