// Stand-in for the CAD (form designer) side of the product's native core. Not the product's
// code: unmanaged records at fixed addresses and the CadNative functions the
// SolroFen.Internal.Frontend.Cad wrappers call; a host fills the records through Kernel.Metadata.
using System.Drawing;

/// <summary>
/// Holds plain unmanaged records for entity, attribute, control and property page descriptors,
/// which point to one another through raw pointers. CadNative gives one accessor per field, and
/// each one only reads the record it is passed. Nearly all of them return the stored field as it
/// is. The unit accessor instead passes the stored unit pointer through S_UnitBase.Loaded. The
/// coordinates accessor builds a Rectangle from the left, top, width and height fields.
/// </summary>
public unsafe struct CSolroFenCad_EntityDescriptor
{
    public char* sName;
    public int nLayerColor;
    public int bInstanceable;
    public int bSelfIncluding;
    public CSolroFenCad_AttributeDescriptor* pIdAttribute;
    public CSolroFenCad_AttributeDescriptor* pClassAttribute;
}

public unsafe struct CSolroFenCad_AttributeDescriptor
{
    public char* sName;
    public char* sPrintName;
    public char* sHelpText;
    public int nSemantic;
    public int nStorage;
    public ushort nPrecision;
    public uint nLength;
    public int bNeeded;
    public CSolroFenCad_EntityDescriptor* pEntity;
    public CSolroFenCad_EntityDescriptor* pForeignEntity;
    public CSolroFen_UnitBase* pUnit;
}

public unsafe struct CSolroFenCad_ControlDescriptor
{
    public char* sLabel;
    public int nControltype;
    public int bUnitLabel;
    public int bVisible;
    public int bReadOnly;
    public int bDataControl;
    public int bNeeded;
    public int nTabPosition;    // tab order times ten
    public int nLeft, nTop, nWidth, nHeight;
    public CSolroFenCad_ControlDescriptor* pBaseControl;
    public CSolroFenCad_ControlDescriptor* pMainControl;
    public CSolroFenCad_EntityDescriptor* pEntity;
    public CSolroFenCad_AttributeDescriptor* pAttribute;
    public CSolroFenCad_DesignModePropertyPageDescriptor* pPropPage;
}

/// <summary>
/// A control descriptor in the designer: it starts with the control descriptor, so a pointer to
/// either is a pointer to both.
/// </summary>
public struct CSolroFenCad_DesignModeControlDescriptor
{
    public CSolroFenCad_ControlDescriptor m_Control;
}

public unsafe struct CSolroFenCad_DesignModePropertyPageDescriptor
{
    public char* sName;
}

public static unsafe class CadNative
{
    public static char* CSolroFenCad_AttributeDescriptor_Name(CSolroFenCad_AttributeDescriptor* p) { return p->sName; }
    public static char* CSolroFenCad_AttributeDescriptor_PrintName(CSolroFenCad_AttributeDescriptor* p) { return p->sPrintName; }
    public static char* CSolroFenCad_AttributeDescriptor_HelpText(CSolroFenCad_AttributeDescriptor* p) { return p->sHelpText; }
    public static int CSolroFenCad_AttributeDescriptor_Semantic(CSolroFenCad_AttributeDescriptor* p) { return p->nSemantic; }
    public static int CSolroFenCad_AttributeDescriptor_Storage(CSolroFenCad_AttributeDescriptor* p) { return p->nStorage; }
    public static ushort CSolroFenCad_AttributeDescriptor_Precision(CSolroFenCad_AttributeDescriptor* p) { return p->nPrecision; }
    public static uint CSolroFenCad_AttributeDescriptor_Length(CSolroFenCad_AttributeDescriptor* p) { return p->nLength; }
    public static int CSolroFenCad_AttributeDescriptor_Needed(CSolroFenCad_AttributeDescriptor* p) { return p->bNeeded; }
    public static CSolroFenCad_EntityDescriptor* CSolroFenCad_AttributeDescriptor_EntityDesc(CSolroFenCad_AttributeDescriptor* p) { return p->pEntity; }
    public static CSolroFenCad_EntityDescriptor* CSolroFenCad_AttributeDescriptor_ForeignEntityDesc(CSolroFenCad_AttributeDescriptor* p) { return p->pForeignEntity; }
    public static CSolroFen_UnitBase* CSolroFenCad_AttributeDescriptor_Unit(CSolroFenCad_AttributeDescriptor* p) { return SolroFen.Internal.Native.S_UnitBase.Loaded(p->pUnit); }

    public static char* CSolroFenCad_EntityDescriptor_Name(CSolroFenCad_EntityDescriptor* p) { return p->sName; }
    public static int CSolroFenCad_EntityDescriptor_LayerColor(CSolroFenCad_EntityDescriptor* p) { return p->nLayerColor; }
    public static CSolroFenCad_AttributeDescriptor* CSolroFenCad_EntityDescriptor_IdAttributeDesc(CSolroFenCad_EntityDescriptor* p) { return p->pIdAttribute; }
    public static CSolroFenCad_AttributeDescriptor* CSolroFenCad_EntityDescriptor_ClassAttributeDesc(CSolroFenCad_EntityDescriptor* p) { return p->pClassAttribute; }
    public static int CSolroFenCad_EntityDescriptor_Instanceable(CSolroFenCad_EntityDescriptor* p) { return p->bInstanceable; }
    public static int CSolroFenCad_EntityDescriptor_SelfIncluding(CSolroFenCad_EntityDescriptor* p) { return p->bSelfIncluding; }

    public static char* CSolroFenCad_ControlDescriptor_Label(CSolroFenCad_ControlDescriptor* p) { return p->sLabel; }
    public static int CSolroFenCad_ControlDescriptor_Controltype(CSolroFenCad_ControlDescriptor* p) { return p->nControltype; }
    public static int CSolroFenCad_ControlDescriptor_UnitLabel(CSolroFenCad_ControlDescriptor* p) { return p->bUnitLabel; }
    public static int CSolroFenCad_ControlDescriptor_Visible(CSolroFenCad_ControlDescriptor* p) { return p->bVisible; }
    public static int CSolroFenCad_ControlDescriptor_ReadOnly(CSolroFenCad_ControlDescriptor* p) { return p->bReadOnly; }
    public static int CSolroFenCad_ControlDescriptor_DataControl(CSolroFenCad_ControlDescriptor* p) { return p->bDataControl; }
    public static int CSolroFenCad_ControlDescriptor_Needed(CSolroFenCad_ControlDescriptor* p) { return p->bNeeded; }
    public static int CSolroFenCad_ControlDescriptor_TabPosition(CSolroFenCad_ControlDescriptor* p) { return p->nTabPosition; }
    public static Rectangle CSolroFenCad_ControlDescriptor_Coordinates(CSolroFenCad_ControlDescriptor* p) { return new Rectangle(p->nLeft, p->nTop, p->nWidth, p->nHeight); }
    public static CSolroFenCad_ControlDescriptor* CSolroFenCad_ControlDescriptor_BaseControlDesc(CSolroFenCad_ControlDescriptor* p) { return p->pBaseControl; }
    public static CSolroFenCad_ControlDescriptor* CSolroFenCad_ControlDescriptor_MainControlDesc(CSolroFenCad_ControlDescriptor* p) { return p->pMainControl; }
    public static CSolroFenCad_EntityDescriptor* CSolroFenCad_ControlDescriptor_EntityDesc(CSolroFenCad_ControlDescriptor* p) { return p->pEntity; }
    public static CSolroFenCad_AttributeDescriptor* CSolroFenCad_ControlDescriptor_AttributeDesc(CSolroFenCad_ControlDescriptor* p) { return p->pAttribute; }
    public static CSolroFenCad_DesignModePropertyPageDescriptor* CSolroFenCad_ControlDescriptor_PropPageDesc(CSolroFenCad_ControlDescriptor* p) { return p->pPropPage; }

    public static char* CSolroFenCad_DesignModePropertyPageDescriptor_Name(CSolroFenCad_DesignModePropertyPageDescriptor* p) { return p->sName; }
}
