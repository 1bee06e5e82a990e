/*
 * Creates native CAD metadata records through Kernel.Metadata and sets their raw fields through
 * pointers, which is why the class is unsafe. It then wraps the records in the managed attribute,
 * entity and control descriptors and checks that each property reads the native value. Linked
 * records (entity, foreign entity, unit, main and base control, property page) come back wrapped
 * as descriptors of their own, and each unset link comes back as null.
 */
using System.Drawing;
using SolroFen.Internal.Frontend.Cad;
using SolroFen.Internal.Frontend.Interfaces;
using SolroFen.Internal.Model.Descriptor;
using Xunit;

// CAD attribute, entity and control descriptors read through to the native core.
public unsafe class CadDescriptorTests
{
    [Fact]
    public void AttributeAndEntityDescriptorsReadThrough()
    {
        CSolroFen_UnitBase* pKg = Kernel.Metadata.AddUnit("kg");
        CSolroFenCad_EntityDescriptor* pOrder = Kernel.Metadata.AddCadEntity("Order", 0x123456);
        // Native flags are integers; the wrappers read 1 as true and 0 as false.
        pOrder->bSelfIncluding = 1;
        CSolroFenCad_EntityDescriptor* pCustomer = Kernel.Metadata.AddCadEntity("Customer", 0);
        pCustomer->bInstanceable = 0;
        CSolroFenCad_AttributeDescriptor* pWeight = Kernel.Metadata.AddCadAttribute(pOrder, "Weight", "Gewicht", "in kg", (int)CadAttributeDescriptor.Semantic.eFloat, -1, pCustomer, pKg);
        pWeight->nPrecision = 2;
        pWeight->nLength = 8;
        pWeight->bNeeded = 1;

        var xWeight = new CadAttributeDescriptor(pWeight);
        Assert.Equal("Weight", xWeight.ToString());
        Assert.Equal("Gewicht", xWeight.PrintName);
        Assert.Equal("in kg", xWeight.HelpText);
        // Type gives the semantic enum member's name as a string.
        Assert.Equal("eFloat", xWeight.Type);
        Assert.Equal(CadAttributeDescriptor.Storage.eUnknownStorage, xWeight.StorageProp);
        Assert.Equal((ushort)2, xWeight.Precision);
        Assert.Equal(8u, xWeight.Length);
        Assert.True(xWeight.Needed);
        Assert.Equal("Order", xWeight.EntityDesc.Name);
        Assert.Equal("Customer", xWeight.ForeignEntityDesc.Name);
        // Unit gives the factory's object for the native unit only while that object is loaded;
        // after ClearAll it gives null.
        UnitBaseFactory.GetObject(pKg).LoadAll();
        Assert.Same(UnitBaseFactory.GetObject(pKg), xWeight.Unit);
        UnitBaseFactory.GetObject(pKg).ClearAll();
        Assert.Null(xWeight.Unit);

        var xOrder = new CadEntityDescriptor(pOrder);
        Assert.Equal("Order", xOrder.ToString());
        // LayerColor returns the value given to AddCadEntity unchanged.
        Assert.Equal(0x123456, xOrder.LayerColor);
        Assert.True(xOrder.Instanceable);
        Assert.True(xOrder.SelfIncluding);
        Assert.False(new CadEntityDescriptor(pCustomer).Instanceable);
        // The test adds no ID or Classname attribute, so these come with the entity itself;
        // Classname has no foreign entity.
        Assert.Equal("ID", xOrder.IdAttributeDesc.Name);
        Assert.Equal("eId", xOrder.IdAttributeDesc.Type);
        Assert.Equal("Classname", xOrder.ClassAttributeDesc.Name);
        Assert.Null(((CadAttributeDescriptor)xOrder.ClassAttributeDesc).ForeignEntityDesc);
    }

    [Fact]
    public void ControlDescriptorReadsThroughAndWrapsLinkedDescriptors()
    {
        CSolroFenCad_EntityDescriptor* pOrder = Kernel.Metadata.AddCadEntity("Order", 0);
        CSolroFenCad_AttributeDescriptor* pNumber = Kernel.Metadata.AddCadAttribute(pOrder, "Number", "Nummer", null, (int)CadAttributeDescriptor.Semantic.eInteger, 2);
        // The arguments after the label are the type code, the entity, the attribute, x, y, width,
        // height and one more value; the location and coordinates below come from x, y, width and
        // height.
        CSolroFenCad_ControlDescriptor* pGroup = Kernel.Metadata.AddCadControl("Kopf", 6, null, null, 0, 0, 400, 100, 0);
        CSolroFenCad_ControlDescriptor* pEdit = Kernel.Metadata.AddCadControl("Nummer", 2, pOrder, pNumber, 20, 40, 100, 20, 35);
        pEdit->pMainControl = pGroup;
        pEdit->pBaseControl = pGroup;
        pEdit->pPropPage = Kernel.Metadata.AddCadPropertyPage("Allgemein");
        pEdit->bReadOnly = 1;
        pEdit->bNeeded = 1;

        var xEdit = new CadControlDescriptor(pEdit);
        Assert.Equal("Nummer", xEdit.ToString());
        // The raw type code is compared as a member of the interface's Type enum.
        Assert.Equal((IControlDescriptor.Type)2, xEdit.Controltype);
        Assert.Equal(new Point(20, 40), xEdit.Location);
        Assert.Equal(new Rectangle(20, 40, 100, 20), xEdit.Coordinates);
        Assert.Equal(3, xEdit.TabPosition);
        Assert.True(xEdit.Visible && xEdit.ReadOnly && xEdit.Needed);
        // UnitLabel and DataControl are expected to be false, since the test does not set them.
        Assert.False(xEdit.UnitLabel || xEdit.DataControl);
        Assert.Equal("Order", xEdit.EntityDesc.ToString());
        Assert.Equal("Number", xEdit.AttributeDesc.Name);
        Assert.Equal("Allgemein", xEdit.PropPageDesc.ToString());

        // The main-control link is wrapped as a design-mode control descriptor, not as a
        // CadControlDescriptor.
        var xMain = Assert.IsType<CadDesignModeControlDescriptor>(xEdit.MainControlDesc);
        Assert.Equal("Kopf", xMain.Label);
        Assert.Equal((IControlDescriptor.Type)6, xMain.Controltype);
        Assert.Equal("Kopf", xEdit.BaseControlDesc.ToString());

        // A control without links gives null for each of them.
        var xGroup = new CadControlDescriptor(pGroup);
        Assert.Null(xGroup.MainControlDesc);
        Assert.Null(xGroup.BaseControlDesc);
        Assert.Null(xGroup.EntityDesc);
        Assert.Null(xGroup.AttributeDesc);
        Assert.Null(xGroup.PropPageDesc);
    }
}
