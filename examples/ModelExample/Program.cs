/*
 * Builds a small metadata set in Kernel.Metadata through raw native pointers and then reads the
 * same records back three ways: through factory-pooled descriptor wrappers, through CAD wrappers
 * made with new, and through data contracts serialized to JSON. The setup calls come first because
 * every later read works on the records they fill. The unit is cleared at the end, and the Weight
 * attribute is asked for its unit once more. The class is unsafe because the kernel hands out
 * pointers.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using SolroFen.Internal.Frontend.Cad;
using SolroFen.Internal.Model.Descriptor;
using SolroFen.Model;
using Meta = SolroFen.Model.Metadata;
using Native = SolroFen.Internal.Native;

// Plays the host of the model libraries: fills the kernel stand-in with a small metadata set,
// then reads it back through the descriptor wrappers, their factories and the data contracts.
unsafe class Program
{
    static void Main()
    {
        // The metadata set: a unit, two classes with a reference between them, two clients in a group.
        CSolroFen_UnitBase* pKg = Kernel.Metadata.AddUnit("kg");
        CSolroFen_EntityDescriptor* pCustomer = Kernel.Metadata.AddEntity("Customer", "Kunde", "Kunden");
        CSolroFen_AttributeDescriptor* pName = Kernel.Metadata.AddAttribute(pCustomer, "Name", "Name", "Name des Kunden", (int)AttributeDescriptor.Semantic.eString);
        // Fields of the returned record are set in place through the pointer; the attribute loop
        // below prints this length and the needed flag back.
        pName->nLength = 40;
        pName->bNeeded = 1;
        CSolroFen_EntityDescriptor* pOrder = Kernel.Metadata.AddEntity("Order", "Auftrag", "Aufträge");
        pOrder->bMandantSpecific = 1;
        // Bits 1 and 2 are combined into one mask, 3.
        pOrder->nPrivileges = 1 | 2;
        Kernel.Metadata.AddAttribute(pOrder, "Number", "Nummer", "Auftragsnummer", (int)AttributeDescriptor.Semantic.eInteger)->bNeeded = 1;
        // Weight passes the unit pointer and a null entity; the Customer attribute below passes
        // pCustomer instead, making it the reference that FindComplexAttribute looks up later.
        CSolroFen_AttributeDescriptor* pWeight = Kernel.Metadata.AddAttribute(pOrder, "Weight", "Gewicht", "Gewicht der Ware", (int)AttributeDescriptor.Semantic.eFloat, null, pKg);
        pWeight->nPrecision = 2;
        Kernel.Metadata.AddAttribute(pOrder, "Customer", "Kunde", "Bestellt von", (int)AttributeDescriptor.Semantic.eEntity, pCustomer);
        Native.Client* pNorth = Kernel.Metadata.AddClient(1, "Nord", "Werk Hamburg");
        Native.Client* pSouth = Kernel.Metadata.AddClient(2, "Süd", "Werk München");
        Native.ClientGroup* pAll = Kernel.Metadata.AddClientGroup("All", "Alle Werke", new[] { (IntPtr)pNorth, (IntPtr)pSouth });
        Kernel.Metadata.AddTranslation("{0} of {1} attributes", "{0} von {1} Attributen");

        // The same data for the form designer.
        CSolroFenCad_EntityDescriptor* pCadOrder = Kernel.Metadata.AddCadEntity("Order", 0x00FF00);
        CSolroFenCad_AttributeDescriptor* pCadWeight = Kernel.Metadata.AddCadAttribute(pCadOrder, "Weight", "Gewicht", "Gewicht der Ware", (int)CadAttributeDescriptor.Semantic.eFloat, (int)CadAttributeDescriptor.Storage.eAttribute, null, pKg);
        pCadWeight->nPrecision = 2;
        // The group box is added without an attribute and the weight edit with pCadWeight, which
        // the control wrapper later returns as its AttributeDesc.
        CSolroFenCad_ControlDescriptor* pGroupBox = Kernel.Metadata.AddCadControl("Ware", 6, pCadOrder, null, 10, 10, 300, 120, 0);
        CSolroFenCad_ControlDescriptor* pWeightEdit = Kernel.Metadata.AddCadControl("Gewicht", 2, pCadOrder, pCadWeight, 20, 40, 120, 20, 35);
        pWeightEdit->bUnitLabel = 1;
        pWeightEdit->bDataControl = 1;
        pWeightEdit->pMainControl = pGroupBox;
        pWeightEdit->pPropPage = Kernel.Metadata.AddCadPropertyPage("Allgemein");

        // Units are known once loaded.
        UnitBaseFactory.GetObject(pKg).LoadAll();

        Console.WriteLine("== Descriptors");
        // foreach converts each IntPtr element to the declared pointer type by an explicit
        // conversion, which lets a plain IntPtr array carry the pointers.
        foreach (CSolroFen_EntityDescriptor* pClass in new[] { (IntPtr)pCustomer, (IntPtr)pOrder })
        {
            EntityDescriptor xClass = EntityDescriptorFactory.GetObject(pClass);
            Console.WriteLine("{0}: Instanceable={1} Id={2} Class={3}", xClass, xClass.Instanceable, xClass.IdAttributeDesc, xClass.ClassAttributeDesc);
            Native.EntityDescriptor* pRecord = Kernel.Metadata.GetEntityDescriptor(pClass);
            for (int i = 0; i < pRecord->nAttributes; i++)
            {
                AttributeDescriptor xAtt = AttributeDescriptorFactory.GetObject(pRecord->ppAttributes[i]);
                // The last value asks the factory again for the same pointer and compares
                // references, so True shows one pooled wrapper per native record.
                Console.WriteLine("  {0} \"{1}\" ({2}) Type={3} Precision={4} Length={5} Needed={6} Unit={7} Entity={8} Foreign={9} pooled={10}",
                    xAtt, xAtt.PrintName, xAtt.HelpText, xAtt.Type, xAtt.Precision, xAtt.Length, xAtt.Needed,
                    xAtt.Unit == null ? "-" : new string(Native.S_UnitBase.Name(xAtt.Unit.NativePtr)),
                    xAtt.EntityDesc.Name, xAtt.ForeignEntityDesc == null ? "-" : xAtt.ForeignEntityDesc.Name,
                    ReferenceEquals(xAtt, AttributeDescriptorFactory.GetObject(pRecord->ppAttributes[i])));
            }
        }

        Console.WriteLine("== Complex attribute");
        EntityDescriptor xOrder = EntityDescriptorFactory.GetObject(pOrder);
        ComplexAttributeDescriptor xRef = ComplexAttributeDescriptorFactory.GetObject(Kernel.Metadata.FindComplexAttribute(pOrder, "Customer"));
        // Joins the Customer reference with Customer's Name attribute into one path descriptor;
        // the cast exposes path members such as AttName and AttEntityDesc.
        var xPath = (ComplexAttributeDescriptor)xOrder.GetComplexAttributeDesc(xRef, AttributeDescriptorFactory.GetObject(pName));
        Console.WriteLine("{0}: Entity={1} Simple={2} Attribute={3} PrintName={4} Type={5} Length={6} Needed={7} AttEntity={8}",
            xPath, xPath.EntityDesc.Name, xPath.IsSimpleAttribute, xPath.AttName, xPath.PrintName, xPath.Type, xPath.Length, xPath.Needed, xPath.AttEntityDesc.Name);
        Console.WriteLine("{0}: Simple={1}", xRef, xRef.IsSimpleAttribute);

        Console.WriteLine("== CAD descriptors");
        var xCadOrder = new CadEntityDescriptor(pCadOrder);
        // {1:X6} prints the layer colour as six hex digits, so 0x00FF00 shows as 00FF00.
        Console.WriteLine("{0}: LayerColor={1:X6} Instanceable={2} SelfIncluding={3} Id={4} Class={5}",
            xCadOrder, xCadOrder.LayerColor, xCadOrder.Instanceable, xCadOrder.SelfIncluding, xCadOrder.IdAttributeDesc, xCadOrder.ClassAttributeDesc);
        var xControl = new CadControlDescriptor(pWeightEdit);
        var xCadAtt = (CadAttributeDescriptor)xControl.AttributeDesc;
        Console.WriteLine("Control {0}: Type={1} Location={2} Size={3} Tab={4} UnitLabel={5} Visible={6} ReadOnly={7} DataControl={8} Needed={9}",
            xControl, xControl.Controltype, xControl.Location, xControl.Coordinates.Size, xControl.TabPosition,
            xControl.UnitLabel, xControl.Visible, xControl.ReadOnly, xControl.DataControl, xControl.Needed);
        // MainControlDesc gives back the group box set as pMainControl above and is cast to read
        // its Controltype; BaseControlDesc is not set in this code and prints "-" when null.
        Console.WriteLine("  Main={0} ({1}) Base={2} Page={3} Entity={4}",
            xControl.MainControlDesc, ((CadControlDescriptor)xControl.MainControlDesc).Controltype,
            xControl.BaseControlDesc == null ? "-" : xControl.BaseControlDesc.ToString(), xControl.PropPageDesc, xControl.EntityDesc.Name);
        Console.WriteLine("  Attribute {0} \"{1}\" ({2}) Type={3} Storage={4} Precision={5} Unit={6} Entity={7}",
            xCadAtt, xCadAtt.PrintName, xCadAtt.HelpText, xCadAtt.Type, xCadAtt.StorageProp, xCadAtt.Precision,
            new string(Native.S_UnitBase.Name(xCadAtt.Unit.NativePtr)), xCadAtt.EntityDesc.Name);

        Console.WriteLine("== Data contracts");
        // The contract is built from the raw record rather than from a wrapper.
        var xEntityContract = new Meta.EntityDescriptor(Kernel.Metadata.GetEntityDescriptor(pOrder));
        Console.WriteLine(Json(xEntityContract));
        Console.WriteLine("Instanceable={0} MandantSpecific={1} Read={2} Write={3} Create={4}",
            xEntityContract.GetFlag(Meta.EntityDescriptor.FLAGVALUE.Instanceable), xEntityContract.GetFlag(Meta.EntityDescriptor.FLAGVALUE.MandantSpecific),
            xEntityContract.GetFlag(Meta.EntityDescriptor.FLAGVALUE.HasReadPrivilege), xEntityContract.GetFlag(Meta.EntityDescriptor.FLAGVALUE.HasWritePrivilege),
            xEntityContract.GetFlag(Meta.EntityDescriptor.FLAGVALUE.HasCreatePrivilege));
        Console.WriteLine(Json(new Meta.ClientGroup(pAll)));
        Console.WriteLine(Json(new Logon { Username = "meier", Password = "geheim", LanguageName = "de", TimeoutMinutes = 30 }));
        // The key is the exact text registered with AddTranslation above; 3 and 5 fill its
        // placeholders.
        Console.WriteLine(Locale.Format("{0} of {1} attributes", "3", "5"));

        // After ClearAll the pooled Weight wrapper is asked for its unit again, and the line
        // prints "-" if it now comes back null.
        UnitBaseFactory.GetObject(pKg).ClearAll();
        Console.WriteLine("Unit after ClearAll: {0}", AttributeDescriptorFactory.GetObject(pWeight).Unit == null ? "-" : "kg");
    }

    static string Json(object xContract)
    {
        // GetType picks the runtime type, so each contract is written with its own data members;
        // the serializer writes UTF-8, hence the decoding with that encoding.
        var xStream = new MemoryStream();
        new DataContractJsonSerializer(xContract.GetType()).WriteObject(xStream, xContract);
        return Encoding.UTF8.GetString(xStream.ToArray());
    }
}
