// Stand-in for the product's native core: the in-memory metadata set (units, classes with their
// attributes and attribute paths, clients and client groups, CAD descriptors, translations) that
// the real core loads from its database. A host fills it here; the functions in Native.cs and
// Cad.cs answer from it. Every record is allocated once with Marshal.AllocHGlobal and never moved
// or freed, so an address names one record for the life of the process.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SolroFen.Internal.Native;

namespace Kernel
{
    public static unsafe class Metadata
    {
        // Semantic codes of the ID and class-name attributes every class gets.
        const int SEMANTIC_ID = 18, SEMANTIC_CLASSNAME = 21, CAD_SEMANTIC_ID = 10, CAD_SEMANTIC_CLASSNAME = 11;

        static readonly List<IntPtr> m_Units = new List<IntPtr>();
        static readonly List<IntPtr> m_Entities = new List<IntPtr>();
        static readonly Dictionary<IntPtr, List<IntPtr>> m_Attributes = new Dictionary<IntPtr, List<IntPtr>>();
        static readonly List<IntPtr> m_ComplexAttributes = new List<IntPtr>();
        static readonly Dictionary<string, string> m_Translations = new Dictionary<string, string>();
        static bool m_bUnitsLoaded;

        /// <summary>
        /// A zeroed record in unmanaged memory.
        /// </summary>
        internal static T* New<T>() where T : unmanaged
        {
            T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
            *p = default(T);
            return p;
        }

        /// <summary>
        /// A copy of the text in unmanaged memory; null stays null.
        /// </summary>
        static char* Str(string s)
        {
            return s == null ? null : (char*)Marshal.StringToHGlobalUni(s);
        }

        static string Text(char* p)
        {
            return p == null ? null : new string(p);
        }

        #region units
        /// <summary>
        /// A new unit is known to attributes once the units are loaded (S_UnitBase.LoadAll).
        /// </summary>
        public static CSolroFen_UnitBase* AddUnit(string sName)
        {
            CSolroFen_UnitBase* p = New<CSolroFen_UnitBase>();
            p->sName = Str(sName);
            p->bLoaded = m_bUnitsLoaded ? 1 : 0;
            m_Units.Add((IntPtr)p);
            return p;
        }

        internal static void SetUnitsLoaded(bool bLoaded)
        {
            m_bUnitsLoaded = bLoaded;
            foreach (IntPtr p in m_Units)
                ((CSolroFen_UnitBase*)p)->bLoaded = bLoaded ? 1 : 0;
        }
        #endregion

        #region classes and attributes
        /// <summary>
        /// A new instanceable class with all privileges and its "ID" and "Classname" attributes.
        /// </summary>
        public static CSolroFen_EntityDescriptor* AddEntity(string sName, string sPrintname, string sPluralPrintname, CSolroFen_EntityDescriptor* pBase = null)
        {
            CSolroFen_EntityDescriptor* p = New<CSolroFen_EntityDescriptor>();
            p->sName = Str(sName);
            p->sPrintname = Str(sPrintname);
            p->sPluralPrintname = Str(sPluralPrintname);
            p->pBase = pBase;
            p->bInstanceable = 1;
            p->nPrivileges = 7;
            m_Entities.Add((IntPtr)p);
            m_Attributes.Add((IntPtr)p, new List<IntPtr>());
            p->pIdAttribute = AddAttribute(p, "ID", "ID", null, SEMANTIC_ID);
            p->pClassAttribute = AddAttribute(p, "Classname", "Klasse", null, SEMANTIC_CLASSNAME);
            return p;
        }

        /// <summary>
        /// pForeign is the class a reference attribute points to. Precision, length and needed are
        /// set on the record.
        /// </summary>
        public static CSolroFen_AttributeDescriptor* AddAttribute(CSolroFen_EntityDescriptor* pEntity, string sName, string sPrintName, string sHelpText, int nSemantic, CSolroFen_EntityDescriptor* pForeign = null, CSolroFen_UnitBase* pUnit = null)
        {
            CSolroFen_AttributeDescriptor* p = New<CSolroFen_AttributeDescriptor>();
            p->sName = Str(sName);
            p->sPrintName = Str(sPrintName);
            p->sHelpText = Str(sHelpText);
            p->nSemantic = nSemantic;
            p->pEntity = pEntity;
            p->pForeignEntity = pForeign;
            p->pUnit = pUnit;
            m_Attributes[(IntPtr)pEntity].Add((IntPtr)p);
            return p;
        }

        public static CSolroFen_EntityDescriptor* FindEntity(string sName)
        {
            foreach (IntPtr p in m_Entities)
                if (Text(((CSolroFen_EntityDescriptor*)p)->sName) == sName)
                    return (CSolroFen_EntityDescriptor*)p;
            return null;
        }

        static CSolroFen_AttributeDescriptor* FindAttribute(CSolroFen_EntityDescriptor* pEntity, string sName)
        {
            List<IntPtr> list;
            if (pEntity != null && m_Attributes.TryGetValue((IntPtr)pEntity, out list))
                foreach (IntPtr p in list)
                    if (Text(((CSolroFen_AttributeDescriptor*)p)->sName) == sName)
                        return (CSolroFen_AttributeDescriptor*)p;
            return null;
        }

        internal static CSolroFen_ComplexAttributeDescriptor* GetComplexAttribute(CSolroFen_EntityDescriptor* pEntity, CSolroFen_ComplexAttributeDescriptor* pParent, CSolroFen_AttributeDescriptor* pAttribute)
        {
            if (pEntity == null || pAttribute == null || (pParent != null && pParent->pEntity != pEntity))
                return null;
            CSolroFen_EntityDescriptor* pTarget = (pParent == null) ? pEntity : pParent->pAttribute->pForeignEntity;
            if (pAttribute->pEntity != pTarget)
                return null;

            foreach (IntPtr x in m_ComplexAttributes)
            {
                var p = (CSolroFen_ComplexAttributeDescriptor*)x;
                if (p->pEntity == pEntity && p->pParent == pParent && p->pAttribute == pAttribute)
                    return p;
            }
            CSolroFen_ComplexAttributeDescriptor* pNew = New<CSolroFen_ComplexAttributeDescriptor>();
            pNew->pEntity = pEntity;
            pNew->pParent = pParent;
            pNew->pAttribute = pAttribute;
            pNew->sName = Str(pParent == null ? Text(pAttribute->sName) : Text(pParent->sName) + "." + Text(pAttribute->sName));
            m_ComplexAttributes.Add((IntPtr)pNew);
            return pNew;
        }

        /// <summary>
        /// The attribute path "Reference.Attribute..." starting at pEntity, or null when a name on
        /// the way is not an attribute of the class reached there.
        /// </summary>
        public static CSolroFen_ComplexAttributeDescriptor* FindComplexAttribute(CSolroFen_EntityDescriptor* pEntity, string sPath)
        {
            CSolroFen_ComplexAttributeDescriptor* pPath = null;
            CSolroFen_EntityDescriptor* pClass = pEntity;
            foreach (string sName in sPath.Split('.'))
            {
                CSolroFen_AttributeDescriptor* pAttribute = FindAttribute(pClass, sName);
                if (pAttribute == null)
                    return null;
                pPath = GetComplexAttribute(pEntity, pPath, pAttribute);
                pClass = pAttribute->pForeignEntity;
            }
            return pPath;
        }

        /// <summary>
        /// The metadata record of a class (a new record on each call).
        /// </summary>
        public static SolroFen.Internal.Native.EntityDescriptor* GetEntityDescriptor(CSolroFen_EntityDescriptor* pEntity)
        {
            var p = New<SolroFen.Internal.Native.EntityDescriptor>();
            p->sClassname = pEntity->sName;
            p->sPrintname = pEntity->sPrintname;
            p->sPluralPrintname = pEntity->sPluralPrintname;
            p->sRootname = pEntity->sName;

            var bases = new List<IntPtr>();
            for (CSolroFen_EntityDescriptor* pBase = pEntity->pBase; pBase != null; pBase = pBase->pBase)
            {
                bases.Add((IntPtr)pBase->sName);
                p->sRootname = pBase->sName;
            }
            p->ppBaseClassnames = (char**)Array(bases);
            p->nBaseClassnames = bases.Count;

            List<IntPtr> attributes = m_Attributes[(IntPtr)pEntity];
            p->ppAttributes = (CSolroFen_AttributeDescriptor**)Array(attributes);
            p->nAttributes = attributes.Count;

            p->bInstanceable = pEntity->bInstanceable;
            p->bMandantSpecific = pEntity->bMandantSpecific;
            p->bHasReadPrivilege = pEntity->nPrivileges & 1;
            p->bHasWritePrivilege = (pEntity->nPrivileges >> 1) & 1;
            p->bHasCreatePrivilege = (pEntity->nPrivileges >> 2) & 1;
            return p;
        }

        static IntPtr* Array(List<IntPtr> list)
        {
            IntPtr* pArray = (IntPtr*)Marshal.AllocHGlobal(IntPtr.Size * Math.Max(1, list.Count));
            for (int i = 0; i < list.Count; i++)
                pArray[i] = list[i];
            return pArray;
        }
        #endregion

        #region clients
        public static Client* AddClient(int nNumber, string sName, string sComment)
        {
            Client* p = New<Client>();
            p->nNumber = nNumber;
            p->sName = Str(sName);
            p->sComment = Str(sComment);
            return p;
        }

        public static ClientGroup* AddClientGroup(string sName, string sPrintname, IntPtr[] clients, IntPtr[] clientGroups = null)
        {
            ClientGroup* p = New<ClientGroup>();
            p->sName = Str(sName);
            p->sPrintname = Str(sPrintname);
            p->ppClients = (Client**)Array(new List<IntPtr>(clients ?? new IntPtr[0]));
            p->nClients = clients == null ? 0 : clients.Length;
            p->ppClientGroups = (ClientGroup**)Array(new List<IntPtr>(clientGroups ?? new IntPtr[0]));
            p->nClientGroups = clientGroups == null ? 0 : clientGroups.Length;
            return p;
        }
        #endregion

        #region translations
        public static void AddTranslation(string sText, string sTranslation)
        {
            m_Translations[sText] = sTranslation;
        }

        internal static string Translate(string sText)
        {
            string sTranslation;
            return (sText != null && m_Translations.TryGetValue(sText, out sTranslation)) ? sTranslation : sText;
        }
        #endregion

        #region CAD descriptors
        /// <summary>
        /// A new instanceable CAD class with its "ID" and "Classname" attributes.
        /// </summary>
        public static CSolroFenCad_EntityDescriptor* AddCadEntity(string sName, int nLayerColor)
        {
            CSolroFenCad_EntityDescriptor* p = New<CSolroFenCad_EntityDescriptor>();
            p->sName = Str(sName);
            p->nLayerColor = nLayerColor;
            p->bInstanceable = 1;
            p->pIdAttribute = AddCadAttribute(p, "ID", "ID", null, CAD_SEMANTIC_ID, 2);
            p->pClassAttribute = AddCadAttribute(p, "Classname", "Klasse", null, CAD_SEMANTIC_CLASSNAME, 2);
            return p;
        }

        public static CSolroFenCad_AttributeDescriptor* AddCadAttribute(CSolroFenCad_EntityDescriptor* pEntity, string sName, string sPrintName, string sHelpText, int nSemantic, int nStorage, CSolroFenCad_EntityDescriptor* pForeign = null, CSolroFen_UnitBase* pUnit = null)
        {
            CSolroFenCad_AttributeDescriptor* p = New<CSolroFenCad_AttributeDescriptor>();
            p->sName = Str(sName);
            p->sPrintName = Str(sPrintName);
            p->sHelpText = Str(sHelpText);
            p->nSemantic = nSemantic;
            p->nStorage = nStorage;
            p->pEntity = pEntity;
            p->pForeignEntity = pForeign;
            p->pUnit = pUnit;
            return p;
        }

        /// <summary>
        /// A visible control; nTabPosition is the tab order times ten. The record is a design-mode
        /// control descriptor, so it can serve as another control's base or main control.
        /// </summary>
        public static CSolroFenCad_ControlDescriptor* AddCadControl(string sLabel, int nControltype, CSolroFenCad_EntityDescriptor* pEntity, CSolroFenCad_AttributeDescriptor* pAttribute, int nLeft, int nTop, int nWidth, int nHeight, int nTabPosition)
        {
            CSolroFenCad_ControlDescriptor* p = &New<CSolroFenCad_DesignModeControlDescriptor>()->m_Control;
            p->sLabel = Str(sLabel);
            p->nControltype = nControltype;
            p->pEntity = pEntity;
            p->pAttribute = pAttribute;
            p->nLeft = nLeft;
            p->nTop = nTop;
            p->nWidth = nWidth;
            p->nHeight = nHeight;
            p->nTabPosition = nTabPosition;
            p->bVisible = 1;
            return p;
        }

        public static CSolroFenCad_DesignModePropertyPageDescriptor* AddCadPropertyPage(string sName)
        {
            CSolroFenCad_DesignModePropertyPageDescriptor* p = New<CSolroFenCad_DesignModePropertyPageDescriptor>();
            p->sName = Str(sName);
            return p;
        }
        #endregion
    }
}
