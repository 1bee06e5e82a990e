// Stand-in for the product's model server (the native data kernel behind IModel), which cannot be
// had. Not the product's code: it keeps real sessions (OpenSession gives a new id, GetSession and
// CloseSession find it, an unknown id raises GetSessionFault), answers the version calls and the
// client calls from the clients and client groups it loads into the kernel stand-in
// (stubs/Kernel) when the host opens, and answers every other operation with a NativeFault
// saying that the stand-in does not serve it.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using SolroFen.Model;
using SolroFen.Model.Callback;
using SolroFen.Model.Color;
using SolroFen.Model.Filter;
using SolroFen.Model.Metadata;
using SolroFen.Model.Userdata;
using SolroFen.Web.Service;

namespace ModelService
{
    /// <summary>
    /// Keeps every session in one static dictionary under one static lock, so all instances of the
    /// service share the same sessions and the same loaded clients. Each call that is served
    /// resolves its session id through GetState, which raises GetSessionFault for a null or unknown
    /// id; NotServed runs the same lookup first when an id is given. Clients exist only as native
    /// pointers added by OnServiceHostCreating, so before the host opens, FindClient finds none and
    /// OpenSession gives a session with no active clients and writeable client 0. After loading,
    /// OpenSession activates every loaded client and makes the first one writeable.
    /// </summary>
    public unsafe class ModelService : IModel, IHostEventSink
    {
        /// <summary>
        /// What the server keeps per session: the session, the active clients and the writeable one.
        /// </summary>
        class SessionState
        {
            public Session m_session;
            public List<int> m_activeClients = new List<int>();
            public int m_nWriteableClient;
        }

        static readonly object m_lock = new object();
        static readonly Dictionary<string, SessionState> m_sessions = new Dictionary<string, SessionState>();
        static readonly List<IntPtr> m_clients = new List<IntPtr>();
        static readonly List<IntPtr> m_clientGroups = new List<IntPtr>();

        #region IHostEventSink
        /// <summary>
        /// Loads the clients and client groups into the kernel once, as the server does from its
        /// database before it serves.
        /// </summary>
        public void OnServiceHostCreating(ref ServiceHost serviceHost)
        {
            lock (m_lock)
            {
                if (m_clients.Count == 0)
                {
                    SolroFen.Internal.Native.Client* pMain = Kernel.Metadata.AddClient(1, "Hauptmandant", "Zentrale");
                    SolroFen.Internal.Native.Client* pBranch = Kernel.Metadata.AddClient(2, "Filiale", "Niederlassung");
                    m_clients.Add((IntPtr)pMain);
                    m_clients.Add((IntPtr)pBranch);
                    m_clientGroups.Add((IntPtr)Kernel.Metadata.AddClientGroup("Alle", "Alle Mandanten", new IntPtr[] { (IntPtr)pMain, (IntPtr)pBranch }));
                }
            }
            Console.WriteLine("ModelService: {0} Mandanten geladen", m_clients.Count);
        }

        public void OnServiceHostCreated(ref ServiceHost serviceHost)
        {
            Console.WriteLine("ModelService: bereit ({0})", serviceHost.State);
        }
        #endregion

        static SessionState GetState(string SessionID)
        {
            SessionState state;
            lock (m_lock)
            {
                if (SessionID != null && m_sessions.TryGetValue(SessionID, out state))
                {
                    return state;
                }
            }
            throw new FaultException<GetSessionFault>(new GetSessionFault(), new FaultReason(string.Format("Sitzung '{0}' unbekannt", SessionID)));
        }

        /// <summary>
        /// The fault of every operation the stand-in does not serve; a bad session comes first.
        /// </summary>
        static FaultException NotServed(string SessionID, [CallerMemberName] string sOperation = null)
        {
            if (SessionID != null)
            {
                GetState(SessionID);
            }
            return new FaultException<NativeFault>(new NativeFault(), new FaultReason(string.Format("{0}: wird vom ModelService-Platzhalter nicht bedient", sOperation)));
        }

        static Client FindClient(int nNumber)
        {
            foreach (IntPtr p in m_clients)
            {
                if (((SolroFen.Internal.Native.Client*)p)->nNumber == nNumber)
                {
                    return new Client((SolroFen.Internal.Native.Client*)p);
                }
            }
            return null;
        }

        static ClientList GetClients(List<int> numbers)
        {
            ClientList clients = new ClientList();
            foreach (int nNumber in numbers)
            {
                clients.Add(FindClient(nNumber));
            }
            return clients;
        }

        #region miscelaeneous procedures
        public SolroFen.Model.Version GetInterfaceVersion() { return new SolroFen.Model.Version(); }
        public SolroFen.Model.Version GetKernelVersion() { return new SolroFen.Model.Version(); }
        public int GetDatabaseVersion(string SessionID) { throw NotServed(SessionID); }

        public Session OpenSession(Logon LogonData)
        {
            if (LogonData == null || string.IsNullOrEmpty(LogonData.Username))
            {
                throw new FaultException<NativeFault>(new NativeFault(), new FaultReason("Kein Benutzername"));
            }
            SessionState state = new SessionState();
            state.m_session = new Session();
            state.m_session.ID = Guid.NewGuid().ToString();
            lock (m_lock)
            {
                foreach (IntPtr p in m_clients)
                {
                    state.m_activeClients.Add(((SolroFen.Internal.Native.Client*)p)->nNumber);
                }
                state.m_nWriteableClient = state.m_activeClients.Count > 0 ? state.m_activeClients[0] : 0;
                m_sessions.Add(state.m_session.ID, state);
            }
            return state.m_session;
        }

        public Session GetSession(string SessionID) { return GetState(SessionID).m_session; }

        public void CloseSession(string SessionID)
        {
            GetState(SessionID);
            lock (m_lock)
            {
                m_sessions.Remove(SessionID);
            }
        }

        /// <summary>
        /// Numbers of unknown clients are skipped.
        /// </summary>
        public ClientList SetActiveClients(string SessionID, IntList ClientNumbers)
        {
            SessionState state = GetState(SessionID);
            state.m_activeClients.Clear();
            foreach (int nNumber in ClientNumbers)
            {
                if (FindClient(nNumber) != null)
                {
                    state.m_activeClients.Add(nNumber);
                }
            }
            return GetClients(state.m_activeClients);
        }

        public ClientList GetActiveClients(string SessionID) { return GetClients(GetState(SessionID).m_activeClients); }
        public Client GetCurrentWriteableClient(string SessionID) { return FindClient(GetState(SessionID).m_nWriteableClient); }

        public Client SetCurrentWriteableClient(string SessionID, int ClientNumber)
        {
            SessionState state = GetState(SessionID);
            Client client = FindClient(ClientNumber);
            if (client == null)
            {
                throw new FaultException(string.Format("Mandant {0} unbekannt", ClientNumber));
            }
            state.m_nWriteableClient = ClientNumber;
            return client;
        }

        public void ChangePassword(string SessionID, string NewPassword) { throw NotServed(SessionID); }
        public void ChangePasswordSecurely(string SessionID, string NewPassword, string CurrentPassword) { throw NotServed(SessionID); }
        public EntityData GetCurrentUserEntityData(string SessionID, StringList AttributeNames) { throw NotServed(SessionID); }
        public void Commit(string SessionID) { throw NotServed(SessionID); }
        public void Rollback(string SessionID) { throw NotServed(SessionID); }
        public bool ClearHandles(string SessionID) { throw NotServed(SessionID); }
        #endregion

        #region entity procedures
        public int CreateEntity(string SessionID, string Classname, NamedValueList NamedValues) { throw NotServed(SessionID); }
        public int CloneEntity(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        public int SelectEntityHandle(string SessionID, string Classname, string EntityId) { throw NotServed(SessionID); }
        public EntityData GetEntityData(string SessionID, int EntityHandle, StringList AttributeNames) { throw NotServed(SessionID); }
        public EntityData SelectEntityHandleAndGetData(string SessionID, string Classname, string EntityId, StringList AttributeNames) { throw NotServed(SessionID); }
        public void SetEntityAttributes(string SessionID, int EntityHandle, NamedValueList NamedValues) { throw NotServed(SessionID); }
        public void DeleteEntity(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        public void BeginEditEntity(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        #endregion

        #region entitylist procedures
        public EntityListData GetEntityListData(string SessionID, int EntitylistHandle, EntityListRequest Request) { throw NotServed(SessionID); }
        public int SelectEntityListHandle(string SessionID, FilterList Filters, SortingList Sortings) { throw NotServed(SessionID); }
        public EntityListData SelectEntityListHandleAndGetData(string SessionID, FilterList Filters, SortingList Sortings, EntityListRequest Request) { throw NotServed(SessionID); }
        #endregion

        #region metadata procedures
        public StringList GetAllClassNames(string SessionID) { throw NotServed(SessionID); }
        public EntityDescriptor GetEntityDescriptor(string SessionID, string Classname) { throw NotServed(SessionID); }
        public AttributeDescriptor GetAttributeDescriptor(string SessionID, string Classname, string Attributename) { throw NotServed(SessionID); }
        public AttributeDescriptorList GetAttributeDescriptorArray(string SessionID, ClassnameAttributenameList ClassnameAttributenameList) { throw NotServed(SessionID); }
        public ComplexAttributeDescriptor GetComplexAttributeDescriptor(string SessionID, string Classname, string ComplexAttributename) { throw NotServed(SessionID); }
        public ComplexAttributeDescriptorList GetComplexAttributeDescriptorArray(string SessionID, ClassnameAttributenameList ClassnameComplexAttributenameList) { throw NotServed(SessionID); }
        public string FindSearchableDisplaynameItem(string SessionID, string Classname) { throw NotServed(SessionID); }

        /// <summary>
        /// The stand-in keeps no access rights: every client is writeable.
        /// </summary>
        public ClientList GetAvailableClients(string SessionID, bool WriteAccessOnly)
        {
            GetState(SessionID);
            ClientList clients = new ClientList();
            foreach (IntPtr p in m_clients)
            {
                clients.Add(new Client((SolroFen.Internal.Native.Client*)p));
            }
            return clients;
        }

        public ClientGroupList GetAllClientGroups(string SessionID, bool WriteAccessOnly)
        {
            GetState(SessionID);
            ClientGroupList groups = new ClientGroupList();
            foreach (IntPtr p in m_clientGroups)
            {
                groups.Add(new ClientGroup((SolroFen.Internal.Native.ClientGroup*)p));
            }
            return groups;
        }
        #endregion

        public bool HasPrivilege(string SessionID, string Category, string Name, int Level) { throw NotServed(SessionID); }
        public long AddEntityRef(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        public long ReleaseEntityRef(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        public long GetEntityRefCount(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        public IntList GetEntityRefList(string SessionID) { throw NotServed(SessionID); }
        public long AddEntitylistRef(string SessionID, int EntitylistHandle) { throw NotServed(SessionID); }
        public long ReleaseEntitylistRef(string SessionID, int EntitylistHandle) { throw NotServed(SessionID); }
        public long GetEntitylistRefCount(string SessionID, int EntitylistHandle) { throw NotServed(SessionID); }
        public IntList GetEntitylistRefList(string SessionID) { throw NotServed(SessionID); }
        public bool SynchronizeEntityWithDb(string SessionID, int EntityHandle) { throw NotServed(SessionID); }
        public void SetAppId(string SessionID, string AppID) { throw NotServed(SessionID); }
        public EntityDisplayColorList GetEntityDisplayColors(string SessionID, IntList EntityHandles, StringList AttributeNames) { throw NotServed(SessionID); }
        public FilterParameterDescriptorList GetFilterParameterDescriptors(string SessionID, string ServerFile) { throw NotServed(SessionID); }
        public PslFilterList GetListOfPslFilters(string SessionID, string Context) { throw NotServed(SessionID); }
        public PslControlDescriptorList GetListOfPslControlDescriptors(string SessionID, string PslFilter) { throw NotServed(SessionID); }
        public PslControlList GetListOfPslControlsByControl(string SessionID, string ControlName, string NewValue) { throw NotServed(SessionID); }
        public PslControlList GetListOfPslControlsBySearchMode(string SessionID, bool bQuicksearch) { throw NotServed(SessionID); }
        public int FindEntityIndex(string SessionID, int EntityHandle, int EntityListHandle) { throw NotServed(SessionID); }
        public int SelectEntityListHandleFromEntity(string SessionID, int EntityHandle, string EntityListAttributeName, SortingList Sortings) { throw NotServed(SessionID); }
        public Culture GetSystemCulture(string SessionID) { throw NotServed(SessionID); }
        public object CallUserDefinedSafeFunction(string SessionID, string Functionname, ObjectList CallFunctionParameters) { throw NotServed(SessionID); }
        public void SetCurrentClientCallbackQueryAnswer(string SessionID, ClientCallbackQuery query) { throw NotServed(SessionID); }
    }
}
