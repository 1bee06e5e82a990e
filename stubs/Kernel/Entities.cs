// Stand-in for the product's native core: entities, entity lists, the application and its
// context, reference counts and privileges, as the planning board loader (007) calls them through
// PlusLoader_BasisModule. Not the product's code. Every record is an unmanaged struct at a fixed
// address (Marshal.AllocHGlobal); attribute values are kept in memory beside it, as text or as a
// referenced entity. A host fills the kernel with CreateEntity, SetString and SetReference and
// calls Store, which commits like a write to the database: from then on the entities count as
// loaded. Store fails while a pending entity lacks a needed attribute; Rollback discards what is
// pending.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The reference count every kernel object starts with; a pointer to the object is a pointer to
/// this header.
/// </summary>
public struct CSolroFen_Referenced
{
    public int nRefCount;
}

/// <summary>
/// Privilege n is held when bit n is set; privilege 1 allows deleting.
/// </summary>
public struct CSolroFen_PrivilegeBase
{
    public int nPrivileges;
}

public unsafe struct CSolroFen_Entity
{
    public CSolroFen_Referenced m_Referenced;
    public CSolroFen_EntityDescriptor* pDescriptor;
    public int nId;
    public int bNew;
    public int bDeleted;
    public int nValidity;
    public CSolroFen_PrivilegeBase m_Privileges;
}

public unsafe struct CSolroFen_EntityList
{
    public CSolroFen_Referenced m_Referenced;
    public CSolroFen_EntityDescriptor* pDescriptor;
}

/// <summary>
/// An entity list created for a parent object (the application context).
/// </summary>
public unsafe struct CSolroFen_AppointEntityList
{
    public CSolroFen_EntityList m_List;
}

public struct CSolroFen_TemporalBase
{
    public CSolroFen_Referenced m_Referenced;
}

public struct CSolroFen_ApplicationContext
{
    public CSolroFen_Referenced m_Referenced;
}

public struct CSolroFen_LoadFromDbContext
{
    public CSolroFen_Referenced m_Referenced;
}

public enum SolroFen_MetadataId
{
    ATTR_VT
}

public static unsafe class PlusLoader_BasisModule
{
    static CSolroFen_TemporalBase* m_pApplication;
    static CSolroFen_ApplicationContext* m_pContext;
    static int m_nNextId;
    // attribute values per entity: text, or the IntPtr of a referenced entity
    static readonly Dictionary<IntPtr, Dictionary<IntPtr, object>> m_Values = new Dictionary<IntPtr, Dictionary<IntPtr, object>>();
    static readonly Dictionary<IntPtr, List<IntPtr>> m_Lists = new Dictionary<IntPtr, List<IntPtr>>();
    // one list per class holding its live entities: what the kernel has loaded
    static readonly Dictionary<IntPtr, IntPtr> m_Cache = new Dictionary<IntPtr, IntPtr>();
    static readonly List<IntPtr> m_Changes = new List<IntPtr>();
    // for Rollback: a loaded entity's values before its first change, the lists a deleted one left
    static readonly Dictionary<IntPtr, Dictionary<IntPtr, object>> m_Kept = new Dictionary<IntPtr, Dictionary<IntPtr, object>>();
    static readonly Dictionary<IntPtr, List<IntPtr>> m_DeletedFrom = new Dictionary<IntPtr, List<IntPtr>>();

    #region application
    public static void* GetApplication()
    {
        if (m_pApplication == null)
        {
            m_pApplication = Kernel.Metadata.New<CSolroFen_TemporalBase>();
            m_pApplication->m_Referenced.nRefCount = 1;
        }
        return m_pApplication;
    }

    public static void* GetApplicationContext(CSolroFen_TemporalBase* pApplication)
    {
        if (m_pContext == null)
        {
            m_pContext = Kernel.Metadata.New<CSolroFen_ApplicationContext>();
            m_pContext->m_Referenced.nRefCount = 1;
        }
        return m_pContext;
    }

    public static int HasChanges(CSolroFen_ApplicationContext* pContext)
    {
        return m_Changes.Count > 0 ? 1 : 0;
    }

    /// <summary>
    /// Writes all pending changes: new and modified entities become loaded ones, deleted ones are
    /// gone. Returns 0 and writes nothing while a pending entity lacks a needed attribute.
    /// </summary>
    public static int Store(CSolroFen_ApplicationContext* pContext)
    {
        foreach (IntPtr changed in m_Changes)
        {
            CSolroFen_Entity* p = (CSolroFen_Entity*)changed;
            if (p->bDeleted != 0)
                continue;
            SolroFen.Internal.Native.EntityDescriptor* pClass = Kernel.Metadata.GetEntityDescriptor(p->pDescriptor);
            for (int i = 0; i < pClass->nAttributes; i++)
            {
                CSolroFen_AttributeDescriptor* pAttribute = pClass->ppAttributes[i];
                object value;
                if (pAttribute->bNeeded != 0 && (!m_Values[changed].TryGetValue((IntPtr)pAttribute, out value) || value == null || value.ToString() == ""))
                    return 0;
            }
        }
        foreach (IntPtr changed in m_Changes)
        {
            CSolroFen_Entity* p = (CSolroFen_Entity*)changed;
            p->bNew = 0;
            if (p->bDeleted != 0)
                m_Values.Remove(changed);
        }
        m_Changes.Clear();
        m_Kept.Clear();
        m_DeletedFrom.Clear();
        return 1;
    }

    /// <summary>
    /// Discards all pending changes: changed entities get their loaded values back, deleted ones
    /// return to their lists, new ones are gone.
    /// </summary>
    public static void Rollback(CSolroFen_ApplicationContext* pContext)
    {
        foreach (IntPtr changed in m_Changes)
        {
            CSolroFen_Entity* p = (CSolroFen_Entity*)changed;
            if (p->bNew != 0)
            {
                DeleteEntity(p);
                m_Values.Remove(changed);
                continue;
            }
            if (m_Kept.ContainsKey(changed))
                m_Values[changed] = m_Kept[changed];
            if (p->bDeleted != 0)
            {
                p->bDeleted = 0;
                foreach (IntPtr list in m_DeletedFrom[changed])
                    if (m_Lists.ContainsKey(list))
                        m_Lists[list].Add(changed);
            }
        }
        m_Changes.Clear();
        m_Kept.Clear();
        m_DeletedFrom.Clear();
    }
    #endregion

    #region reference counts
    public static int GetRefCount(CSolroFen_Referenced* p) { return p->nRefCount; }

    public static void AddRef(CSolroFen_Referenced* p) { p->nRefCount++; }

    /// <summary>
    /// At count 0 a list is dropped; the record itself stays, so its address names nothing new.
    /// </summary>
    public static void Release(CSolroFen_Referenced* p)
    {
        if (--p->nRefCount == 0)
            m_Lists.Remove((IntPtr)p);
    }
    #endregion

    #region entities
    public static int IsNullEntity(CSolroFen_Entity* p) { return p == null ? 1 : 0; }

    public static int IsNewEntity(CSolroFen_Entity* p) { return p->bNew; }

    public static CSolroFen_EntityDescriptor* GetEntityDescriptor(CSolroFen_Entity* p) { return p->pDescriptor; }

    /// <summary>
    /// A new entity of the class with its ID, one reference held by the caller, all privileges and
    /// no validity yet; it joins the class's cache list.
    /// </summary>
    public static CSolroFen_Entity* CreateEntity(CSolroFen_EntityDescriptor* pDescriptor)
    {
        if (pDescriptor == null)
            return null;
        CSolroFen_Entity* p = Kernel.Metadata.New<CSolroFen_Entity>();
        p->m_Referenced.nRefCount = 1;
        p->pDescriptor = pDescriptor;
        p->nId = ++m_nNextId;
        p->bNew = 1;
        p->m_Privileges.nPrivileges = ~0;
        m_Values[(IntPtr)p] = new Dictionary<IntPtr, object>();
        m_Values[(IntPtr)p][(IntPtr)pDescriptor->pIdAttribute] = p->nId.ToString();
        m_Values[(IntPtr)p][(IntPtr)pDescriptor->pClassAttribute] = new string(pDescriptor->sName);
        m_Changes.Add((IntPtr)p);
        AddEntity(GetCache(pDescriptor), p);
        return p;
    }

    /// <summary>
    /// Copying needs an instanceable class with the create privilege (4).
    /// </summary>
    public static int CanCopy(CSolroFen_Entity* p)
    {
        return (p->bDeleted == 0 && p->pDescriptor->bInstanceable != 0 && (p->pDescriptor->nPrivileges & 4) != 0) ? 1 : 0;
    }

    /// <summary>
    /// A new entity with the same attribute values except its own ID.
    /// </summary>
    public static CSolroFen_Entity* CopyEntity(CSolroFen_Entity* p)
    {
        CSolroFen_Entity* pCopy = CreateEntity(p->pDescriptor);
        foreach (KeyValuePair<IntPtr, object> value in m_Values[(IntPtr)p])
            if (value.Key != (IntPtr)p->pDescriptor->pIdAttribute)
                m_Values[(IntPtr)pCopy][value.Key] = value.Value;
        return pCopy;
    }

    public static int CanDelete(CSolroFen_Entity* p) { return p->bDeleted == 0 ? 1 : 0; }

    public static void* GetPrivileges(CSolroFen_Entity* p) { return &p->m_Privileges; }

    public static int HasPrivilege(CSolroFen_PrivilegeBase* p, int nPrivilege) { return (p->nPrivileges >> nPrivilege) & 1; }

    /// <summary>
    /// The entity leaves every list at once and is gone with the next Store.
    /// </summary>
    public static void DeleteEntity(CSolroFen_Entity* p)
    {
        p->bDeleted = 1;
        m_DeletedFrom[(IntPtr)p] = new List<IntPtr>();
        foreach (KeyValuePair<IntPtr, List<IntPtr>> list in m_Lists)
            if (list.Value.Remove((IntPtr)p))
                m_DeletedFrom[(IntPtr)p].Add(list.Key);
        if (!m_Changes.Contains((IntPtr)p))
            m_Changes.Add((IntPtr)p);
    }

    public static int HasValidity(CSolroFen_Entity* p) { return p->nValidity != 0 ? 1 : 0; }

    public static void SetAttribute(CSolroFen_Entity* p, SolroFen_MetadataId id, int nValue)
    {
        if (id == SolroFen_MetadataId.ATTR_VT)
            p->nValidity = nValue;
    }

    /// <summary>
    /// Marks the entity changed, to be written by the next Store.
    /// </summary>
    public static void UpdateEntity(CSolroFen_Entity* p)
    {
        if (!m_Changes.Contains((IntPtr)p))
            m_Changes.Add((IntPtr)p);
    }

    /// <summary>
    /// Keeps a loaded entity's values before its first change, for Rollback.
    /// </summary>
    static void Keep(CSolroFen_Entity* p)
    {
        if (p->bNew == 0 && !m_Kept.ContainsKey((IntPtr)p))
            m_Kept[(IntPtr)p] = new Dictionary<IntPtr, object>(m_Values[(IntPtr)p]);
    }
    #endregion

    #region attribute values
    public static CSolroFen_EntityDescriptor* FindEntityDescriptor(string sName)
    {
        return Kernel.Metadata.FindEntity(sName);
    }

    public static CSolroFen_ComplexAttributeDescriptor* FindComplexAttribute(CSolroFen_EntityDescriptor* pDescriptor, string sPath)
    {
        return (pDescriptor == null || String.IsNullOrEmpty(sPath)) ? null : Kernel.Metadata.FindComplexAttribute(pDescriptor, sPath);
    }

    /// <summary>
    /// The entity the path leads to before its last attribute (null when a reference on the way
    /// is empty).
    /// </summary>
    static CSolroFen_Entity* Owner(CSolroFen_Entity* p, CSolroFen_ComplexAttributeDescriptor* pPath)
    {
        if (pPath->pParent == null || p == null)
            return p;
        return GetReference(p, pPath->pParent);
    }

    /// <summary>
    /// The value as text ("" when unset); a reference gives the referenced entity's ID.
    /// </summary>
    public static string GetString(CSolroFen_Entity* p, CSolroFen_ComplexAttributeDescriptor* pPath)
    {
        object value;
        CSolroFen_Entity* pOwner = (pPath == null) ? null : Owner(p, pPath);
        if (pOwner == null || !m_Values[(IntPtr)pOwner].TryGetValue((IntPtr)pPath->pAttribute, out value) || value == null)
            return "";
        return (value is IntPtr) ? ((CSolroFen_Entity*)(IntPtr)value)->nId.ToString() : (string)value;
    }

    /// <summary>
    /// An unchanged value leaves the entity unchanged.
    /// </summary>
    public static void SetString(CSolroFen_Entity* p, CSolroFen_ComplexAttributeDescriptor* pPath, string sValue)
    {
        CSolroFen_Entity* pOwner = (pPath == null) ? null : Owner(p, pPath);
        if (pOwner == null || GetString(p, pPath) == (sValue ?? ""))
            return;
        Keep(pOwner);
        m_Values[(IntPtr)pOwner][(IntPtr)pPath->pAttribute] = sValue;
        UpdateEntity(pOwner);
    }

    public static CSolroFen_Entity* GetReference(CSolroFen_Entity* p, CSolroFen_ComplexAttributeDescriptor* pPath)
    {
        object value;
        CSolroFen_Entity* pOwner = (pPath == null) ? null : Owner(p, pPath);
        if (pOwner == null || !m_Values[(IntPtr)pOwner].TryGetValue((IntPtr)pPath->pAttribute, out value) || !(value is IntPtr))
            return null;
        CSolroFen_Entity* pReferenced = (CSolroFen_Entity*)(IntPtr)value;
        return pReferenced->bDeleted != 0 ? null : pReferenced;
    }

    public static void SetReference(CSolroFen_Entity* p, CSolroFen_ComplexAttributeDescriptor* pPath, CSolroFen_Entity* pReferenced)
    {
        CSolroFen_Entity* pOwner = (pPath == null) ? null : Owner(p, pPath);
        if (pOwner == null || GetReference(p, pPath) == pReferenced)
            return;
        Keep(pOwner);
        m_Values[(IntPtr)pOwner][(IntPtr)pPath->pAttribute] = (pReferenced == null) ? null : (object)(IntPtr)pReferenced;
        UpdateEntity(pOwner);
    }
    #endregion

    #region lists
    /// <summary>
    /// A new empty list with one reference held by the caller.
    /// </summary>
    public static CSolroFen_EntityList* CreateEntityList(CSolroFen_EntityDescriptor* pDescriptor)
    {
        CSolroFen_EntityList* p = Kernel.Metadata.New<CSolroFen_EntityList>();
        p->m_Referenced.nRefCount = 1;
        p->pDescriptor = pDescriptor;
        m_Lists[(IntPtr)p] = new List<IntPtr>();
        return p;
    }

    public static void* CreateAppointmentList(CSolroFen_Referenced* pParent, CSolroFen_EntityDescriptor* pDescriptor)
    {
        CSolroFen_AppointEntityList* p = Kernel.Metadata.New<CSolroFen_AppointEntityList>();
        p->m_List.m_Referenced.nRefCount = 1;
        p->m_List.pDescriptor = pDescriptor;
        m_Lists[(IntPtr)p] = new List<IntPtr>();
        return p;
    }

    /// <summary>
    /// The kernel's list of the live entities of a class.
    /// </summary>
    public static CSolroFen_EntityList* GetCache(CSolroFen_EntityDescriptor* pDescriptor)
    {
        IntPtr p;
        if (!m_Cache.TryGetValue((IntPtr)pDescriptor, out p))
        {
            p = (IntPtr)CreateEntityList(pDescriptor);
            m_Cache[(IntPtr)pDescriptor] = p;
        }
        return (CSolroFen_EntityList*)p;
    }

    /// <summary>
    /// An entity is in a list once; a deleted one is not added.
    /// </summary>
    public static void AddEntity(CSolroFen_EntityList* pList, CSolroFen_Entity* p)
    {
        List<IntPtr> list = m_Lists[(IntPtr)pList];
        if (p != null && p->bDeleted == 0 && !list.Contains((IntPtr)p))
            list.Add((IntPtr)p);
    }

    public static void RemoveEntity(CSolroFen_EntityList* pList, CSolroFen_Entity* p)
    {
        m_Lists[(IntPtr)pList].Remove((IntPtr)p);
    }

    public static int GetCount(CSolroFen_EntityList* pList) { return m_Lists[(IntPtr)pList].Count; }

    public static CSolroFen_Entity* GetAt(CSolroFen_EntityList* pList, int nIndex) { return (CSolroFen_Entity*)m_Lists[(IntPtr)pList][nIndex]; }
    #endregion
}
