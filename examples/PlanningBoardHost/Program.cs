// Plays the native host of the planning board: fills the kernel stand-in from a data file, hands
// the resource list with the layout and a user folder to the loader and shows the board.
//   PlanningBoardHost [data file] [layout file] [user folder]
// Defaults: Plantafel.txt and Plantafel.xml beside the program, the temp folder.
using System;
using System.Collections.Generic;
using System.IO;

static class Program
{
    [STAThread]
    static unsafe void Main(string[] args)
    {
        string csBase = AppDomain.CurrentDomain.BaseDirectory;
        string csDataFile = args.Length > 0 ? args[0] : Path.Combine(csBase, "Plantafel.txt");
        string csLayoutFile = args.Length > 1 ? args[1] : Path.Combine(csBase, "Plantafel.xml");
        string csUserPath = args.Length > 2 ? args[2] : Path.GetTempPath();

        CSolroFen_EntityList* pRessourceList = LoadDataFile(csDataFile);
        CSolroFen_PlanControlLoader loader = new CSolroFen_PlanControlLoader(Path.GetFullPath(csLayoutFile), csUserPath, pRessourceList);
        loader.Show();
    }

    /// <summary>
    /// The data file holds one section per class: "[Class]", a header line naming the attributes
    /// and one line of values per entity, separated by ";". "Attribute>Class" in the header is a
    /// reference; its value names the referenced entity by that entity's first value, so a
    /// referenced class comes first. The entities of the section marked "[*Class]" form the
    /// resource list. Everything read counts as loaded from the database.
    /// </summary>
    static unsafe CSolroFen_EntityList* LoadDataFile(string csPath)
    {
        CSolroFen_EntityList* pRessourceList = null;
        CSolroFen_EntityDescriptor* pClass = null;
        string[] attributes = null;
        var firstAttribute = new Dictionary<IntPtr, string>();

        foreach (string csLine in File.ReadAllLines(csPath))
        {
            if (csLine.Trim() == "" || csLine.StartsWith("#"))
                continue;

            if (csLine.StartsWith("["))
            {
                string csClass = csLine.Trim().Trim('[', ']');
                pClass = Kernel.Metadata.AddEntity(csClass.TrimStart('*'), csClass.TrimStart('*'), csClass.TrimStart('*'));
                if (csClass.StartsWith("*"))
                    pRessourceList = PlusLoader_BasisModule.CreateEntityList(pClass);
                attributes = null;
                continue;
            }

            string[] fields = csLine.Split(';');
            if (attributes == null)
            {
                attributes = fields;
                foreach (string csAttribute in attributes)
                {
                    string[] parts = csAttribute.Split('>');
                    Kernel.Metadata.AddAttribute(pClass, parts[0], parts[0], null, 0, parts.Length > 1 ? Kernel.Metadata.FindEntity(parts[1]) : null);
                }
                firstAttribute[(IntPtr)pClass] = attributes[0].Split('>')[0];
                continue;
            }

            CSolroFen_Entity* pEntity = PlusLoader_BasisModule.CreateEntity(pClass);
            for (int i = 0; i < attributes.Length && i < fields.Length; i++)
            {
                string[] parts = attributes[i].Split('>');
                CSolroFen_ComplexAttributeDescriptor* pAttribute = Kernel.Metadata.FindComplexAttribute(pClass, parts[0]);
                if (parts.Length > 1)
                    PlusLoader_BasisModule.SetReference(pEntity, pAttribute, FindEntity(Kernel.Metadata.FindEntity(parts[1]), firstAttribute, fields[i].Trim()));
                else
                    PlusLoader_BasisModule.SetString(pEntity, pAttribute, fields[i].Trim());
            }
            if (pRessourceList != null && PlusLoader_BasisModule.GetEntityDescriptor(pEntity) == pRessourceList->pDescriptor)
                PlusLoader_BasisModule.AddEntity(pRessourceList, pEntity);
        }

        PlusLoader_BasisModule.Store((CSolroFen_ApplicationContext*)PlusLoader_BasisModule.GetApplicationContext((CSolroFen_TemporalBase*)PlusLoader_BasisModule.GetApplication()));
        return pRessourceList;
    }

    static unsafe CSolroFen_Entity* FindEntity(CSolroFen_EntityDescriptor* pClass, Dictionary<IntPtr, string> firstAttribute, string csValue)
    {
        CSolroFen_ComplexAttributeDescriptor* pAttribute = Kernel.Metadata.FindComplexAttribute(pClass, firstAttribute[(IntPtr)pClass]);
        CSolroFen_EntityList* pCache = PlusLoader_BasisModule.GetCache(pClass);
        for (int i = 0; i < PlusLoader_BasisModule.GetCount(pCache); i++)
            if (PlusLoader_BasisModule.GetString(PlusLoader_BasisModule.GetAt(pCache, i), pAttribute) == csValue)
                return PlusLoader_BasisModule.GetAt(pCache, i);
        return null;
    }
}
