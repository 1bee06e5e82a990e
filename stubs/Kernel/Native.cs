// Stand-in for the product's native core (the kernel that the SolroFen wrappers call). Not the
// product's code: plain unmanaged records, allocated with Marshal.AllocHGlobal so that every
// address stays fixed, and the static functions the wrappers call, answering from the records a
// host fills through Kernel.Metadata.
using System;
using System.Runtime.InteropServices;

public unsafe struct CSolroFen_UnitBase
{
    public char* sName;
    public int bLoaded;
}

public unsafe struct CSolroFen_EntityDescriptor
{
    public char* sName;
    public char* sPrintname;
    public char* sPluralPrintname;
    public CSolroFen_EntityDescriptor* pBase;
    public CSolroFen_AttributeDescriptor* pIdAttribute;
    public CSolroFen_AttributeDescriptor* pClassAttribute;
    public int bInstanceable;
    public int bMandantSpecific;
    public int nPrivileges;    // 1 read, 2 write, 4 create
}

public unsafe struct CSolroFen_AttributeDescriptor
{
    public char* sName;
    public char* sPrintName;
    public char* sHelpText;
    public int nSemantic;
    public ushort nPrecision;
    public uint nLength;
    public int bNeeded;
    public CSolroFen_EntityDescriptor* pEntity;
    public CSolroFen_EntityDescriptor* pForeignEntity;
    public CSolroFen_UnitBase* pUnit;
}

/// <summary>
/// A path of attributes starting at pEntity: the parent path, then pAttribute.
/// </summary>
public unsafe struct CSolroFen_ComplexAttributeDescriptor
{
    public char* sName;
    public CSolroFen_EntityDescriptor* pEntity;
    public CSolroFen_ComplexAttributeDescriptor* pParent;
    public CSolroFen_AttributeDescriptor* pAttribute;
}

public struct CSolroFen_VariantList
{
}

namespace SolroFen.Internal.Native
{
    public unsafe struct Client
    {
        public char* sName;
        public char* sComment;
        public int nNumber;
    }

    public unsafe struct ClientGroup
    {
        public char* sName;
        public char* sPrintname;
        public Client** ppClients;
        public int nClients;
        public ClientGroup** ppClientGroups;
        public int nClientGroups;
    }

    /// <summary>
    /// The metadata record of one class as the kernel hands it out: names, base classes from the
    /// nearest up, the attributes and the flags for the current user.
    /// </summary>
    public unsafe struct EntityDescriptor
    {
        public char* sClassname;
        public char* sPrintname;
        public char* sPluralPrintname;
        public char* sRootname;
        public char** ppBaseClassnames;
        public int nBaseClassnames;
        public CSolroFen_AttributeDescriptor** ppAttributes;
        public int nAttributes;
        public int bInstanceable;
        public int bMandantSpecific;
        public int bHasReadPrivilege;
        public int bHasWritePrivilege;
        public int bHasCreatePrivilege;
    }

    public static unsafe class S_AttributeDescriptor
    {
        public static char* Name(CSolroFen_AttributeDescriptor* p) { return p->sName; }
        public static char* PrintName(CSolroFen_AttributeDescriptor* p) { return p->sPrintName; }
        public static char* HelpText(CSolroFen_AttributeDescriptor* p) { return p->sHelpText; }
        public static int Semantic(CSolroFen_AttributeDescriptor* p) { return p->nSemantic; }
        public static ushort Precision(CSolroFen_AttributeDescriptor* p) { return p->nPrecision; }
        public static uint Length(CSolroFen_AttributeDescriptor* p) { return p->nLength; }
        public static int Needed(CSolroFen_AttributeDescriptor* p) { return p->bNeeded; }
        public static CSolroFen_EntityDescriptor* Entity(CSolroFen_AttributeDescriptor* p) { return p->pEntity; }
        public static CSolroFen_EntityDescriptor* ForeignEntity(CSolroFen_AttributeDescriptor* p) { return p->pForeignEntity; }
        public static CSolroFen_UnitBase* Unit(CSolroFen_AttributeDescriptor* p) { return S_UnitBase.Loaded(p->pUnit); }
    }

    public static unsafe class S_ComplexAttributeDescriptor
    {
        public static char* Name(CSolroFen_ComplexAttributeDescriptor* p) { return p->sName; }
        public static CSolroFen_EntityDescriptor* Entity(CSolroFen_ComplexAttributeDescriptor* p) { return p->pEntity; }
        public static int IsSimpleAttribute(CSolroFen_ComplexAttributeDescriptor* p) { return p->pParent == null ? 1 : 0; }
        public static CSolroFen_AttributeDescriptor* SelAttributeDesc(CSolroFen_ComplexAttributeDescriptor* p) { return p->pAttribute; }
    }

    public static unsafe class S_EntityDescriptor
    {
        public static char* Name(CSolroFen_EntityDescriptor* p) { return p->sName; }
        public static CSolroFen_AttributeDescriptor* IDAttributeDesc(CSolroFen_EntityDescriptor* p) { return p->pIdAttribute; }
        public static CSolroFen_AttributeDescriptor* ClassAttributeDesc(CSolroFen_EntityDescriptor* p) { return p->pClassAttribute; }
        public static int Instanceable(CSolroFen_EntityDescriptor* p) { return p->bInstanceable; }

        /// <summary>
        /// Extends the path pComplex (null: the start at p) by pAttribute. The attribute must
        /// belong to the class the path leads to (the referenced class of its last attribute),
        /// else the answer is null. One record per path, so the address stays the same.
        /// </summary>
        public static CSolroFen_ComplexAttributeDescriptor* GetComplexAttributeDesc(CSolroFen_EntityDescriptor* p, CSolroFen_ComplexAttributeDescriptor* pComplex, CSolroFen_AttributeDescriptor* pAttribute)
        {
            return Kernel.Metadata.GetComplexAttribute(p, pComplex, pAttribute);
        }
    }

    public static unsafe class S_UnitBase
    {
        public static char* Name(CSolroFen_UnitBase* p) { return p->sName; }
        /// <summary>
        /// Units are known to attributes only while loaded.
        /// </summary>
        public static void LoadAll() { Kernel.Metadata.SetUnitsLoaded(true); }
        public static void ClearAll() { Kernel.Metadata.SetUnitsLoaded(false); }
        internal static CSolroFen_UnitBase* Loaded(CSolroFen_UnitBase* p) { return (p != null && p->bLoaded != 0) ? p : null; }
    }

    public static class S_Locale
    {
        /// <summary>
        /// The text in the current language; a text with no translation comes back unchanged.
        /// </summary>
        public static string GetTranslation(string sText) { return Kernel.Metadata.Translate(sText); }
    }
}
