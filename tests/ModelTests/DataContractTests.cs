/*
 * Builds native descriptor, client and translation records through Kernel.Metadata, wraps them in
 * the SolroFen.Model.Metadata data contracts, and checks what the contracts copied from them.
 * Entity contracts take their class chain, attribute list and flags from the native descriptor.
 * Client groups copy their clients and then their nested groups recursively. Locale.Format looks
 * up a translation of the format string before substituting the arguments.
 */
using System;
using System.Linq;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Model;
using Xunit;
using Meta = SolroFen.Model.Metadata;
using Native = SolroFen.Internal.Native;
using FLAG = SolroFen.Model.Metadata.EntityDescriptor.FLAGVALUE;

// The data contracts filled from the native records, their flags, Locale.Format.
public unsafe class DataContractTests
{
    [Fact]
    public void EntityDescriptorInitFillsTheContract()
    {
        // This builds three levels: Invoice derives from Order3, which derives from Document, so
        // Rootname resolves to the top of that chain.
        CSolroFen_EntityDescriptor* pRoot = Kernel.Metadata.AddEntity("Document", "Dokument", "Dokumente");
        CSolroFen_EntityDescriptor* pMiddle = Kernel.Metadata.AddEntity("Order3", "Auftrag", "Aufträge", pRoot);
        CSolroFen_EntityDescriptor* pInvoice = Kernel.Metadata.AddEntity("Invoice", "Rechnung", "Rechnungen", pMiddle);
        CSolroFen_AttributeDescriptor* pAmount = Kernel.Metadata.AddAttribute(pInvoice, "Amount", "Betrag", "Summe", (int)AttributeDescriptor.Semantic.eFloat);
        pAmount->nPrecision = 2;
        pAmount->nLength = 10;
        pAmount->bNeeded = 1;
        Kernel.Metadata.AddAttribute(pInvoice, "Order", "Auftrag", null, (int)AttributeDescriptor.Semantic.eEntity, pMiddle);

        var xContract = new Meta.EntityDescriptor(Kernel.Metadata.GetEntityDescriptor(pInvoice));
        Assert.Equal("Invoice", xContract.Classname);
        Assert.Equal("Rechnung", xContract.Printname);
        Assert.Equal("Rechnungen", xContract.PluralPrintname);
        Assert.Equal("Document", xContract.Rootname);
        // BaseClassnames lists the ancestors nearest first and leaves out the class itself.
        Assert.Equal(new[] { "Order3", "Document" }, xContract.BaseClassnames);
        // ID and Classname come before the attributes added here, so Amount is at index 2 and
        // Order at index 3.
        Assert.Equal(new[] { "ID", "Classname", "Amount", "Order" }, xContract.AttributeDescriptors.Select(x => x.Name));

        Meta.AttributeDescriptor xAmount = xContract.AttributeDescriptors[2];
        Assert.Equal("Betrag", xAmount.Printname);
        Assert.Equal("Summe", xAmount.HelpText);
        Assert.Equal("eFloat", xAmount.Type);
        Assert.Equal(2, xAmount.Precision);
        Assert.Equal(10, xAmount.Length);
        Assert.True(xAmount.Needed);
        // Only an eEntity attribute names a foreign class, so the float attribute gives null.
        Assert.Null(xAmount.ForeignClassname);
        Assert.Equal("Order3", xContract.AttributeDescriptors[3].ForeignClassname);

        Assert.Equal("Document", new Meta.EntityDescriptor(Kernel.Metadata.GetEntityDescriptor(pRoot)).Rootname);
        // A root class is its own Rootname and has no base class names.
        Assert.Empty(new Meta.EntityDescriptor(Kernel.Metadata.GetEntityDescriptor(pRoot)).BaseClassnames);
    }

    [Fact]
    public void FlagsAreSetAndReadBackIndependently()
    {
        CSolroFen_EntityDescriptor* pEntity = Kernel.Metadata.AddEntity("Flagged", "F", "Fs");
        pEntity->bInstanceable = 0;
        pEntity->bMandantSpecific = 1;
        // With nPrivileges set to 2, only the write privilege reads back as true; read and create
        // stay false.
        pEntity->nPrivileges = 2;

        var xContract = new Meta.EntityDescriptor(Kernel.Metadata.GetEntityDescriptor(pEntity));
        Assert.False(xContract.GetFlag(FLAG.Instanceable));
        Assert.True(xContract.GetFlag(FLAG.MandantSpecific));
        Assert.False(xContract.GetFlag(FLAG.HasReadPrivilege));
        Assert.True(xContract.GetFlag(FLAG.HasWritePrivilege));
        Assert.False(xContract.GetFlag(FLAG.HasCreatePrivilege));

        xContract.SetFlag(FLAG.Instanceable, true);
        xContract.SetFlag(FLAG.MandantSpecific, false);
        Assert.True(xContract.GetFlag(FLAG.Instanceable));
        Assert.False(xContract.GetFlag(FLAG.MandantSpecific));
        // Flags is the combined value after both SetFlag calls; each call changes one flag and
        // leaves the others as they were read from the native record.
        Assert.Equal(0x201, xContract.Flags);
    }

    [Fact]
    public void ClientGroupInitCopiesClientsAndNestedGroups()
    {
        Native.Client* pNorth = Kernel.Metadata.AddClient(1, "Nord", "Werk Hamburg");
        Native.Client* pSouth = Kernel.Metadata.AddClient(2, "Süd", "Werk München");
        Native.ClientGroup* pSouthGroup = Kernel.Metadata.AddClientGroup("South", "Süden", new[] { (IntPtr)pSouth });
        // South is a member of All directly and also through the nested South group, and the
        // contract keeps both.
        Native.ClientGroup* pAll = Kernel.Metadata.AddClientGroup("All", "Alle", new[] { (IntPtr)pNorth, (IntPtr)pSouth }, new[] { (IntPtr)pSouthGroup });

        var xAll = new Meta.ClientGroup(pAll);
        Assert.Equal("All", xAll.Name);
        Assert.Equal("Alle", xAll.Printname);
        // Clients keep the order in which they were added.
        Assert.Equal(new[] { 1, 2 }, xAll.Clients.Select(x => x.Number));
        Assert.Equal("Werk München", xAll.Clients[1].Comment);
        Assert.Equal("Süd", xAll.Clients[1].Name);
        Meta.ClientGroup xSouth = Assert.Single(xAll.ClientGroups);
        Assert.Equal("Süden", xSouth.Printname);
        Assert.Equal("Süd", Assert.Single(xSouth.Clients).Name);
        // The recursion ends at a group that has no subgroups.
        Assert.Empty(xSouth.ClientGroups);
    }

    [Fact]
    public void LocaleFormatTranslatesTheFormatBeforeFormatting()
    {
        // The translation swaps the placeholders, so 5 is written first and 3 second.
        Kernel.Metadata.AddTranslation("{0} of {1} saved", "{1}: {0} gespeichert");
        Assert.Equal("5: 3 gespeichert", Locale.Format("{0} of {1} saved", "3", "5"));
        // When no translation is registered, the format string is used unchanged.
        Assert.Equal("3 untranslated", Locale.Format("{0} untranslated", "3"));
    }
}
