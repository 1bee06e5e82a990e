/*
 * Exercises the managed wrappers over native descriptor records and the factories that pool those
 * wrappers by native address. GetObject, the Lookup methods and GetOrCreate return the same
 * wrapper for the same pointer and null for a null pointer, while NewObject adds to the pool
 * without looking first. The wrappers read their values from the native records on each access, so
 * a field changed after wrapping shows up at once. Complex attribute descriptors form paths that
 * run from a reference attribute to an attribute of the referenced class. An attribute's unit is
 * found only while the units are loaded.
 */
using System;
using SolroFen.Internal.Model.Descriptor;
using Xunit;

// Attribute, complex attribute, entity and unit descriptors with their pooled factories.
public unsafe class DescriptorTests
{
    [Fact]
    public void FactoriesGiveOneWrapperPerAddressAndNullForNull()
    {
        CSolroFen_UnitBase* pUnit = Kernel.Metadata.AddUnit("m");
        CSolroFen_EntityDescriptor* pA = Kernel.Metadata.AddEntity("PoolA", "A", "As");
        CSolroFen_EntityDescriptor* pB = Kernel.Metadata.AddEntity("PoolB", "B", "Bs");
        // Every entity gets an ID attribute, so looking it up as a complex attribute yields a
        // one-step path for the pool checks.
        CSolroFen_ComplexAttributeDescriptor* pPath = Kernel.Metadata.FindComplexAttribute(pA, "ID");

        Assert.Same(EntityDescriptorFactory.GetObject(pA), EntityDescriptorFactory.LookupEntityDescriptor(pA));
        Assert.NotSame(EntityDescriptorFactory.GetObject(pA), EntityDescriptorFactory.GetObject(pB));
        Assert.Same(AttributeDescriptorFactory.GetObject(pA->pIdAttribute), AttributeDescriptorFactory.GetOrCreate(pA->pIdAttribute));
        Assert.Same(ComplexAttributeDescriptorFactory.GetObject(pPath), ComplexAttributeDescriptorFactory.LookupComplexAttributeDescriptor(pPath));
        Assert.Same(UnitBaseFactory.GetObject(pUnit), UnitBaseFactory.LookupUnitBase(pUnit));
        // The wrapper keeps the pointer it was made for, compared here as a raw address.
        Assert.True(EntityDescriptorFactory.GetObject(pA).NativePtr == pA);

        Assert.Null(EntityDescriptorFactory.GetObject(null));
        Assert.Null(AttributeDescriptorFactory.GetObject(null));
        Assert.Null(ComplexAttributeDescriptorFactory.GetObject(null));
        Assert.Null(UnitBaseFactory.GetObject(null));
        // NewObject on null returns null instead of pooling anything.
        Assert.Null(EntityDescriptorFactory.NewObject(null));

        // NewObject pools without looking up: a second one for the same address is refused.
        CSolroFen_EntityDescriptor* pC = Kernel.Metadata.AddEntity("PoolC", "C", "Cs");
        EntityDescriptor xC = EntityDescriptorFactory.NewObject(pC);
        Assert.Same(xC, EntityDescriptorFactory.GetObject(pC));
        Assert.Throws<ArgumentException>(() => EntityDescriptorFactory.NewObject(pC));
    }

    [Fact]
    public void AttributeAndEntityWrappersReadTheKernel()
    {
        CSolroFen_UnitBase* pKg = Kernel.Metadata.AddUnit("kg");
        CSolroFen_EntityDescriptor* pCustomer = Kernel.Metadata.AddEntity("Customer1", "Kunde", "Kunden");
        CSolroFen_EntityDescriptor* pOrder = Kernel.Metadata.AddEntity("Order1", "Auftrag", "Aufträge");
        pOrder->bInstanceable = 0;
        CSolroFen_AttributeDescriptor* pWeight = Kernel.Metadata.AddAttribute(pOrder, "Weight", "Gewicht", "in kg", (int)AttributeDescriptor.Semantic.eFloat, null, pKg);
        pWeight->nPrecision = 3;
        pWeight->nLength = 12;
        // Needed treats any nonzero bNeeded as true, so 2 counts just as 1 does.
        pWeight->bNeeded = 2;
        CSolroFen_AttributeDescriptor* pRef = Kernel.Metadata.AddAttribute(pOrder, "Customer", "Kunde", null, (int)AttributeDescriptor.Semantic.eEntity, pCustomer);

        AttributeDescriptor xWeight = AttributeDescriptorFactory.GetObject(pWeight);
        // ToString returns the attribute's name.
        Assert.Equal("Weight", xWeight.ToString());
        Assert.Equal("Gewicht", xWeight.PrintName);
        Assert.Equal("in kg", xWeight.HelpText);
        Assert.Equal("eFloat", xWeight.Type);
        Assert.Equal(AttributeDescriptor.Semantic.eFloat, xWeight.SemanticProp);
        Assert.Equal((ushort)3, xWeight.Precision);
        // Precision comes back as a ushort and Length as a uint, so the expected values carry
        // those types.
        Assert.Equal(12u, xWeight.Length);
        Assert.True(xWeight.Needed);
        Assert.Same(EntityDescriptorFactory.GetObject(pOrder), xWeight.EntityDesc);
        Assert.Null(xWeight.ForeignEntityDesc);
        Assert.Equal("Customer1", AttributeDescriptorFactory.GetObject(pRef).ForeignEntityDesc.Name);
        // The reference attribute keeps bNeeded at its default, which reads as false.
        Assert.False(AttributeDescriptorFactory.GetObject(pRef).Needed);

        pWeight->nSemantic = 80;
        // Type is the name of the Semantic enum member. A value with no member, such as 80, comes
        // back as its number, and the change shows through the existing wrapper.
        Assert.Equal("80", xWeight.Type);

        EntityDescriptor xOrder = EntityDescriptorFactory.GetObject(pOrder);
        Assert.Equal("Order1", xOrder.ToString());
        Assert.False(xOrder.Instanceable);
        Assert.True(EntityDescriptorFactory.GetObject(pCustomer).Instanceable);
        // IdAttributeDesc and ClassAttributeDesc wrap the entity's pIdAttribute and
        // pClassAttribute records through the same attribute pool.
        Assert.Equal("ID", xOrder.IdAttributeDesc.Name);
        Assert.Same(AttributeDescriptorFactory.GetObject(pOrder->pClassAttribute), xOrder.ClassAttributeDesc);

        // A unit is known while the units are loaded.
        UnitBaseFactory.GetObject(pKg).ClearAll();
        // The unit wrapper stays pooled through ClearAll; only the attribute's Unit lookup
        // switches between null and that wrapper.
        Assert.Null(xWeight.Unit);
        UnitBaseFactory.GetObject(pKg).LoadAll();
        Assert.Same(UnitBaseFactory.GetObject(pKg), xWeight.Unit);
        // An attribute without a unit gives null even while the units are loaded.
        Assert.Null(AttributeDescriptorFactory.GetObject(pRef).Unit);
        UnitBaseFactory.GetObject(pKg).ClearAll();
        Assert.Null(xWeight.Unit);
    }

    [Fact]
    public void ComplexAttributePathForwardsToItsSelectedAttribute()
    {
        CSolroFen_EntityDescriptor* pCustomer = Kernel.Metadata.AddEntity("Customer2", "Kunde", "Kunden");
        CSolroFen_AttributeDescriptor* pName = Kernel.Metadata.AddAttribute(pCustomer, "Name", "Name", "Name des Kunden", (int)AttributeDescriptor.Semantic.eString);
        pName->nLength = 40;
        CSolroFen_EntityDescriptor* pOrder = Kernel.Metadata.AddEntity("Order2", "Auftrag", "Aufträge");
        CSolroFen_AttributeDescriptor* pRef = Kernel.Metadata.AddAttribute(pOrder, "Customer", "Kunde", null, (int)AttributeDescriptor.Semantic.eEntity, pCustomer);

        EntityDescriptor xOrder = EntityDescriptorFactory.GetObject(pOrder);
        ComplexAttributeDescriptor xRef = ComplexAttributeDescriptorFactory.GetObject(Kernel.Metadata.FindComplexAttribute(pOrder, "Customer"));
        // A path of a single attribute counts as simple and selects that attribute.
        Assert.True(xRef.IsSimpleAttribute);
        Assert.Same(AttributeDescriptorFactory.GetObject(pRef), xRef.SelAttributeDesc);

        var xPath = (ComplexAttributeDescriptor)xOrder.GetComplexAttributeDesc(xRef, AttributeDescriptorFactory.GetObject(pName));
        // Asking twice for the same path returns the same object, so the entity keeps the paths it
        // has built.
        Assert.Same(xPath, xOrder.GetComplexAttributeDesc(xRef, AttributeDescriptorFactory.GetObject(pName)));
        // ToString joins the step names with a dot.
        Assert.Equal("Customer.Name", xPath.ToString());
        Assert.False(xPath.IsSimpleAttribute);
        // A path belongs to the entity it starts from. AttName, HelpText, Type and Length come
        // from the attribute at its end, and AttEntityDesc is the class that owns that attribute.
        Assert.Same(xOrder, xPath.EntityDesc);
        Assert.Equal("Name", xPath.AttName);
        Assert.Equal("Name des Kunden", xPath.HelpText);
        Assert.Equal("eString", xPath.Type);
        Assert.Equal(40u, xPath.Length);
        Assert.Equal("Customer2", xPath.AttEntityDesc.Name);

        // An attribute of another class than the path reaches gives no path.
        Assert.Null(xOrder.GetComplexAttributeDesc(xRef, AttributeDescriptorFactory.GetObject(pOrder->pIdAttribute)));
        // A path cannot be extended past its end either: Customer.Name ends in a string, which
        // leads to no class.
        Assert.Null(xOrder.GetComplexAttributeDesc(xPath, AttributeDescriptorFactory.GetObject(pName)));
    }
}
