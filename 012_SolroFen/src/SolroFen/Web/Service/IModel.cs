/*
 * Declares the WCF service contract through which clients reach the model, with every operation
 * exposed as a WebInvoke endpoint that reads and writes JSON. OpenSession is the only operation
 * that turns Logon data into a Session without taking a SessionID, and every operation other than
 * it and the two version calls takes a SessionID string and declares GetSessionFault. Entities and
 * entity lists are addressed by int handles: select, create and clone calls return them, and
 * reads, writes, reference counting and index lookups take them back. Metadata, client, privilege,
 * filter, color and culture queries sit alongside, and typed faults let a client tell a native
 * failure from a session failure or a pending callback query.
 */
using System;
using System.ServiceModel;
using SolroFen.Model;
using SolroFen.Model.Userdata;
using SolroFen.Model.Metadata;
using SolroFen.Model.Filter;
using SolroFen.Model.Callback;
using SolroFen.Model.Color;
using System.ServiceModel.Web;

namespace SolroFen.Web.Service
{
    /// <summary>
    /// The known types register six primitive array types with the serializer, so an array can
    /// travel where the declared type is object, such as the object result of
    /// CallUserDefinedSafeFunction. Without its entry, an array type that is not otherwise declared
    /// fails to serialize when it sits behind object.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(int[]))]
    [ServiceKnownType(typeof(double[]))]
    [ServiceKnownType(typeof(string[]))]
    [ServiceKnownType(typeof(decimal[]))]
    [ServiceKnownType(typeof(bool[]))]
    [ServiceKnownType(typeof(DateTime[]))]
	
	public interface IModel
	{
        #region miscelaeneous procedures
        /// <summary>
        /// Takes no SessionID and declares no fault contract, so it can be called before any
        /// session exists, and any failure reaches the client only as an untyped fault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        SolroFen.Model.Version GetInterfaceVersion(); 

        /// <summary>
        /// Same shape as GetInterfaceVersion: no session needed and no typed fault; it returns a
        /// separate Version value.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        SolroFen.Model.Version GetKernelVersion();

        /// <summary>
        /// Unlike the two version calls, this needs a live session, and it returns a plain int
        /// rather than a Version object.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int GetDatabaseVersion(string SessionID);

        /// <summary>
        /// Declares NativeFault instead of GetSessionFault and takes no SessionID, because no
        /// session exists yet when the Logon data is sent.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(NativeFault))]
        Session OpenSession(Logon LogonData);

        /// <summary>
        /// Returns the Session object for an existing SessionID; a SessionID the service cannot
        /// resolve is reported through GetSessionFault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        Session GetSession(string SessionID);

        /// <summary>
        /// Returns nothing, so a client can confirm that the close succeeded only by the absence of
        /// a fault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void CloseSession(string SessionID);

        /// <summary>
        /// Takes client numbers as an IntList and returns a ClientList, so the caller receives full
        /// client records rather than the numbers it passed in.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        ClientList SetActiveClients(string SessionID, IntList ClientNumbers);

        /// <summary>
        /// Reads back the active clients for the session as the same ClientList type that
        /// SetActiveClients returns.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        ClientList GetActiveClients(string SessionID);

        /// <summary>
        /// Returns a single Client, unlike the list-based active-client calls.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        Client GetCurrentWriteableClient(string SessionID);

        /// <summary>
        /// Selects the writeable client by its int number and returns the resulting Client record.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        Client SetCurrentWriteableClient(string SessionID, int ClientNumber);

        /// <summary>
        /// Declares both NativeFault and GetSessionFault, so a client can tell a rejected password
        /// change from a bad session; the order of the two attributes has no effect.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(NativeFault))]
        [FaultContract(typeof(GetSessionFault))]
        void ChangePassword(string SessionID, string NewPassword);

        /// <summary>
        /// Takes the current password alongside the new one, unlike ChangePassword, and declares
        /// the same two fault types.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        [FaultContract(typeof(NativeFault))]
        void ChangePasswordSecurely(string SessionID, string NewPassword, string CurrentPassword);

        /// <summary>
        /// Reads the requested attributes for the logged-in user without needing an entity handle;
        /// AttributeNames selects which values come back in the EntityData.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityData GetCurrentUserEntityData(string SessionID, StringList AttributeNames);

        /// <summary>
        /// Commit and Rollback both take only the SessionID, so they act on whatever pending work
        /// the session holds rather than on one handle.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void Commit(string SessionID);

        /// <summary>
        /// Void like Commit; the only typed failure it declares is GetSessionFault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void Rollback(string SessionID);

        /// <summary>
        /// Returns a bool result and takes only the session, so it covers all handles of the
        /// session rather than a single one.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        bool ClearHandles(string SessionID);

        #endregion

        #region entity procedures
        /// <summary>
        /// Returns the int handle of the new entity; NamedValues carries the initial attribute
        /// values and Classname picks the entity class.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int CreateEntity(string SessionID, string Classname, NamedValueList NamedValues);

        /// <summary>
        /// Returns a second int handle for the copy; the handle passed in stays the caller's to use
        /// or release.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int CloneEntity(string SessionID, int EntityHandle);

        /// <summary>
        /// Looks up an entity by class name and entity id and returns its int handle for later
        /// calls such as GetEntityData or SetEntityAttributes.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int SelectEntityHandle(string SessionID, string Classname, string EntityId);

        /// <summary>
        /// AttributeNames restricts which attribute values the returned EntityData contains.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityData GetEntityData(string SessionID, int EntityHandle, StringList AttributeNames);

        /// <summary>
        /// Combines SelectEntityHandle and GetEntityData into one round trip; its declared result
        /// is only EntityData, not a bare handle.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityData SelectEntityHandleAndGetData(string SessionID, string Classname, string EntityId, StringList AttributeNames);

        /// <summary>
        /// One of the two operations that declare CallbackQueryPendingFault, so writing attributes
        /// can be interrupted by a pending callback query as well as fail on the session.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        [FaultContract(typeof(CallbackQueryPendingFault))]
        void SetEntityAttributes(string SessionID, int EntityHandle, NamedValueList NamedValues);

        /// <summary>
        /// Takes the handle, not a class name and id, so the entity must have been selected or
        /// created first.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void DeleteEntity(string SessionID, int EntityHandle);

        /// <summary>
        /// Also void and handle-based; its only typed failure is GetSessionFault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void BeginEditEntity(string SessionID, int EntityHandle);
        #endregion

        #region entitylist procedures
        /// <summary>
        /// Reads list contents through an existing list handle; the EntityListRequest argument
        /// shapes what the EntityListData contains.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityListData GetEntityListData(string SessionID, int EntitylistHandle, EntityListRequest Request);

        /// <summary>
        /// Builds a list from filters and sortings alone, with no class name argument, and returns
        /// its int handle.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int SelectEntityListHandle(string SessionID, FilterList Filters, SortingList Sortings);

        /// <summary>
        /// Combines SelectEntityListHandle and GetEntityListData into one call and returns only the
        /// data.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityListData SelectEntityListHandleAndGetData(string SessionID, FilterList Filters, SortingList Sortings, EntityListRequest Request);
        #endregion

        #region metadata procedures
        /// <summary>
        /// Returns every class name as a StringList, which can feed the Classname arguments of the
        /// descriptor calls below.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        StringList GetAllClassNames(string SessionID);

        /// <summary>
        /// Describes one class by name; per-attribute detail comes from GetAttributeDescriptor.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityDescriptor GetEntityDescriptor(string SessionID, string Classname);

        /// <summary>
        /// Addresses one attribute by a class name plus attribute name pair.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        AttributeDescriptor GetAttributeDescriptor(string SessionID, string Classname, string Attributename);

        /// <summary>
        /// Batch form of GetAttributeDescriptor: each class and attribute name pair in the list
        /// yields one descriptor in the returned list.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        AttributeDescriptorList GetAttributeDescriptorArray(string SessionID, ClassnameAttributenameList ClassnameAttributenameList);

        /// <summary>
        /// Same addressing as GetAttributeDescriptor, but for complex attributes, returning a
        /// different descriptor type.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        ComplexAttributeDescriptor GetComplexAttributeDescriptor(string SessionID, string Classname, string ComplexAttributename);

        /// <summary>
        /// Reuses ClassnameAttributenameList for complex attribute names, so the same pair type
        /// serves both batch descriptor calls.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        ComplexAttributeDescriptorList GetComplexAttributeDescriptorArray(string SessionID, ClassnameAttributenameList ClassnameComplexAttributenameList);

        /// <summary>
        /// Returns a single string for a class name rather than a descriptor object.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        string FindSearchableDisplaynameItem(string SessionID, string Classname);

        /// <summary>
        /// WriteAccessOnly narrows the result; GetAllClientGroups takes the same flag for groups.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        ClientList GetAvailableClients(string SessionID, bool WriteAccessOnly);

        /// <summary>
        /// Group counterpart of GetAvailableClients, filtered by the same WriteAccessOnly flag.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        ClientGroupList GetAllClientGroups(string SessionID, bool WriteAccessOnly);
        #endregion

        /// <summary>
        /// Checks a privilege identified by category and name at an int Level and answers with a
        /// bool instead of raising a fault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        bool HasPrivilege(string SessionID, string Category, string Name, int Level);

        /// <summary>
        /// Entity reference counting: Add and Release return the count as a long, and
        /// GetEntityRefCount reads it without changing it.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        long AddEntityRef(string SessionID, int EntityHandle);

        /// <summary>
        /// Mirrors AddEntityRef and returns the long count that results from the release.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        long ReleaseEntityRef(string SessionID, int EntityHandle);

        /// <summary>
        /// Reads the count for one handle; GetEntityRefList below lists handles for the whole
        /// session instead.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        long GetEntityRefCount(string SessionID, int EntityHandle);

        /// <summary>
        /// Takes only the session and returns an IntList of entity handles.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        IntList GetEntityRefList(string SessionID);

        /// <summary>
        /// Entity-list counterpart of AddEntityRef, with the same long return, taking an entity
        /// list handle.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        long AddEntitylistRef(string SessionID, int EntitylistHandle);

        /// <summary>
        /// Mirrors AddEntitylistRef for releasing a list reference.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        long ReleaseEntitylistRef(string SessionID, int EntitylistHandle);

        /// <summary>
        /// Reads a list's count without changing it.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        long GetEntitylistRefCount(string SessionID, int EntitylistHandle);

        /// <summary>
        /// Session-wide list of entity list handles, matching GetEntityRefList for entities.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        IntList GetEntitylistRefList(string SessionID);

        /// <summary>
        /// Acts on one entity handle and reports the outcome as a bool.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        bool SynchronizeEntityWithDb(string SessionID, int EntityHandle);

        /// <summary>
        /// Stores an application id string for the session; void, so only a fault signals failure.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void SetAppId(string SessionID, string AppID);

        /// <summary>
        /// Batch call: it takes several entity handles and attribute names together and returns one
        /// EntityDisplayColorList.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        EntityDisplayColorList GetEntityDisplayColors(string SessionID, IntList EntityHandles, StringList AttributeNames);

        /// <summary>
        /// The ServerFile string selects the source whose filter parameter descriptors are
        /// returned.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        FilterParameterDescriptorList GetFilterParameterDescriptors(string SessionID, string ServerFile);

        /// <summary>
        /// A Context string selects which filters are listed.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        PslFilterList GetListOfPslFilters(string SessionID, string Context);

        /// <summary>
        /// Takes a filter given as a string, for example one obtained from GetListOfPslFilters.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        PslControlDescriptorList GetListOfPslControlDescriptors(string SessionID, string PslFilter);

        /// <summary>
        /// Takes a control name and a new value and returns a control list, so one control's change
        /// can yield updated controls.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        PslControlList GetListOfPslControlsByControl(string SessionID, string ControlName, string NewValue);

        /// <summary>
        /// Chooses controls by a boolean search mode instead of by a control name.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        PslControlList GetListOfPslControlsBySearchMode(string SessionID, bool bQuicksearch);

        /// <summary>
        /// Takes both handle kinds at once: the entity to look for and the list to search,
        /// returning an int index.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int FindEntityIndex(string SessionID, int EntityHandle, int EntityListHandle);

        /// <summary>
        /// Derives a new list handle from an attribute of an existing entity, with its own
        /// sortings; unlike SelectEntityListHandle it takes no filters.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        int SelectEntityListHandleFromEntity(string SessionID, int EntityHandle, string EntityListAttributeName, SortingList Sortings);

        /// <summary>
        /// Returns the Culture that the session reports.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        Culture GetSystemCulture(string SessionID);
        /// <summary>
        /// Returns a bare object, which is why the array known types on the contract matter; this
        /// is the second operation that can raise CallbackQueryPendingFault.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        [FaultContract(typeof(CallbackQueryPendingFault))]
        object CallUserDefinedSafeFunction(string SessionID, string Functionname, ObjectList CallFunctionParameters);
        /// <summary>
        /// The only operation that takes a ClientCallbackQuery, carrying the client's answer back
        /// to the service for the session.
        /// </summary>
        [OperationContract] 
        [System.ServiceModel.Web.WebInvoke(RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        [FaultContract(typeof(GetSessionFault))]
        void SetCurrentClientCallbackQueryAnswer(string SessionID, ClientCallbackQuery query);
	}
}
