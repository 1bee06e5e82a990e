/*
 * Loads one DMS adapter assembly, picked by a DMSTYPE code, from the executing assembly's folder,
 * creates an instance of each exported IAdapter type and registers each under a 1-based id. Init
 * runs that load, hands the adapter the translation delegate and, when the file system target was
 * loaded, the shared NetworkHelper, then connects. The other operations forward to the last
 * registered entry and turn exceptions into text appended to sErrorMessage. Since registry and
 * flags are static, a load through Init or GetUrlFromSettings has to come first. Two name tables
 * convert data types and search operators to and from strings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace DMSAdapter
{
    /// <summary>
    /// Translation hook that takes a text and returns its translation; GetTranslation calls it, and
    /// each adapter receives it through InitTranslation.
    /// </summary>
    public delegate string DelegateEvtTranslate(string sText);

    /// <summary>
    /// Function codes passed to IsSupportedByAdapter; eError is -1 and the others run from 1 to 9.
    /// </summary>
    public enum SUPPORTEDFUNCTION
    {
        eError = -1,
        eSync = 1,
        eMetaSearch = 2,
        eFullTextSearch = 3,
        eInit = 4,
        eMeta = 5,
        eCheckIn = 6,
        eCheckOut = 7,
        eUpdate = 8,
        eRemove = 9
    }

    /// <summary>
    /// Code template for the DMS adapter interface
    /// </summary>
    public class Navigator
    {
        /// <summary>
        /// Numeric target codes for LoadAdapter; eMin and eMax are exclusive bounds, so only codes
        /// 1 to 405 pass the range check, and the switch then accepts just the six named values.
        /// </summary>
        public enum DMSTYPE
        {
            eMin = 0,
            eFileSystem = 100,
            eSharepoint2010 = 210,
            eSharepoint2013 = 213,
            eNScale = 300,
            eDocuWare51 = 400,
            eDocuWare68 = 405,
            eMax = 406
        }

        /// <summary>
        /// After eInt32 = 1 the rest number on implicitly, so eFloat80 is 2 and eEntityId is 6.
        /// </summary>
        public enum DATATYPE
        {
            eError = -1, eInt32 = 1, eFloat80, eString, eTime, eDate, eEntityId
        }

        /// <summary>
        /// Operators are numbered 1 (eEquals) to 7 (eIsNull), with eError = -1 returned for a name
        /// that is not in s_NamedOperators.
        /// </summary>
        public enum SEARCHOPERATOR
        {
            eError = -1, eEquals = 1, eContains, eStartsWith, eEndsWith, eGreater, eLess, eIsNull
        }

        struct NAMED_DATATYPE
        {
            public DATATYPE eDataType;
            public string sName;
        }

        struct NAMED_SEARCHOPERATOR
        {
            public SEARCHOPERATOR eOperator;
            public string sName;
        }

        /// <summary>
        /// Registry entry: an adapter instance plus the 1-based id CreateAdapter gave it; Init
        /// returns this id on success.
        /// </summary>
        private struct t_AdapterID
        {
            public IAdapter m_adapter;
            public int m_iId;
        }

        /// <summary>
        /// Shared translation handler; while none is attached, GetTranslation returns the text
        /// unchanged.
        /// </summary>
        public static event DelegateEvtTranslate EvtTranslate;
        /// <summary>
        /// All adapters registered so far, in load order; each forwarding method uses only the last
        /// entry, so a later load makes the newest instance current.
        /// </summary>
        private static List<t_AdapterID> g_dmsList = new List<t_AdapterID>();
        /// <summary>
        /// Checked by ExistsPlugIn to skip a type already known; CreateAdapter adds to g_dmsList,
        /// not to this list.
        /// </summary>
        private static List<IAdapter> g_PluginList = new List<IAdapter>();
        /// <summary>
        /// Result holder shared by Init and the search methods; each search method resets it to
        /// false before calling the adapter.
        /// </summary>
        private static bool g_bReturn = false;
        /// <summary>
        /// Set when the file system target is loaded; Init then passes g_NetworkHelper to the
        /// adapter's Init.
        /// </summary>
        private static bool g_bCreateUnc = false;
        /// <summary>
        /// True after a load succeeds; LoadAdapter then returns at once unless forced, and CheckIn
        /// clears it so the next call goes through the full load.
        /// </summary>
        private static bool g_bAdapterLoaded = false;
        /// <summary>
        /// Single helper used both to resolve an unreachable adapter folder to a UNC path and, for
        /// the file system target, by the adapter itself.
        /// </summary>
        private static NetworkHelper g_NetworkHelper = new NetworkHelper();

        /// <summary>
        /// Name table for DATATYPE; lookups scan it in order, and eError has no entry.
        /// </summary>
        private static NAMED_DATATYPE[] s_NamedType = new NAMED_DATATYPE[] 
        {
                new NAMED_DATATYPE() {eDataType = DATATYPE.eInt32, sName = "int32"},
                new NAMED_DATATYPE() {eDataType = DATATYPE.eFloat80, sName = "float"},
                new NAMED_DATATYPE() {eDataType = DATATYPE.eString, sName = "string"},
                new NAMED_DATATYPE() {eDataType = DATATYPE.eTime, sName = "time"},
                new NAMED_DATATYPE() {eDataType = DATATYPE.eDate, sName = "date"},
                new NAMED_DATATYPE() {eDataType = DATATYPE.eEntityId, sName = "EntityId"}
        };

        /// <summary>
        /// Name table for SEARCHOPERATOR; eError has no entry, so its name lookup yields null.
        /// </summary>
        private static NAMED_SEARCHOPERATOR[] s_NamedOperators = new NAMED_SEARCHOPERATOR[]
        {
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eEquals, sName = "Equals"},
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eContains, sName = "Contains"},
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eStartsWith, sName = "StartsWith"},
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eEndsWith, sName = "EndsWith"},
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eGreater, sName = "Greater"},
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eLess, sName = "Less"},
                new NAMED_SEARCHOPERATOR() {eOperator = SEARCHOPERATOR.eIsNull, sName = "IsNull"}
        };

        /// <summary>
        /// Returns the list object itself, so entries a caller adds are seen by ExistsPlugIn.
        /// </summary>
        public static List<IAdapter> PluginList
        {
            get { return g_PluginList; }
        }

        /// <summary>
        /// Returns the table name for a type, e.g. eFloat80 gives "float"; eError or any undefined
        /// value gives null.
        /// </summary>
        public static string GetDataTypeAsString(DATATYPE eIndex)
        {
            foreach (var type in s_NamedType)
            {
                if (type.eDataType == eIndex)
                    return type.sName;
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive reverse lookup: "FLOAT" and "float" both yield eFloat80; an unknown
        /// name or null yields eError.
        /// </summary>
        public static DATATYPE GetDataType(string sName)
        {
            foreach (var type in s_NamedType)
            {
                if (string.Compare(type.sName, sName, true) == 0)
                    return type.eDataType;
            }
            return DATATYPE.eError;
        }

        /// <summary>
        /// Returns the operator name, e.g. eStartsWith gives "StartsWith"; eError gives null.
        /// </summary>
        public static string GetSearchOperatorAsString(SEARCHOPERATOR eIndex)
        {
            foreach (var ops in s_NamedOperators)
            {
                if (ops.eOperator == eIndex)
                    return ops.sName;
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive, so "contains" maps to eContains; unmatched names return eError.
        /// </summary>
        public static SEARCHOPERATOR GetSearchOperator(string sName)
        {
            foreach (var op in s_NamedOperators)
            {
                if (string.Compare(op.sName, sName, true) == 0)
                    return op.eOperator;
            }
            return SEARCHOPERATOR.eError;
        }
        
        /// <summary>
        /// Scans the exported types of the loaded assembly and, for each one implementing IAdapter,
        /// creates an instance through its parameterless constructor and registers it via
        /// CreateAdapter. Returns true if at least one was registered, so an assembly with no
        /// matching type, or only types ExistsPlugIn already knows, counts as a failure in
        /// LoadAdapter.
        /// </summary>
        private static bool ExtractPlugin(Assembly assembly)
        {
            int iLoadedCt = 0;
            foreach (var type in assembly.GetExportedTypes())
            {
                foreach (var iface in type.GetInterfaces())
                {
                    if (iface == typeof(IAdapter))
                    {
                        // type.ToString() gives the full type name, which CreateInstance resolves
                        // within this assembly.
                        IAdapter plugin = assembly.CreateInstance(type.ToString()) as IAdapter;

                        if (ExistsPlugIn(plugin) == false)
                        {
                            CreateAdapter(plugin);
                            iLoadedCt++;
                        }
                    }
                }
            }
            return (iLoadedCt > 0);
        }

        /// <summary>
        /// Matches by assembly-qualified type name, so another instance of the same class counts as
        /// present even though it is a different object.
        /// </summary>
        private static bool ExistsPlugIn(IAdapter plugin)
        {
            bool bReturn = false;
            foreach (var loaded in g_PluginList)
            {
                if (loaded.GetType().AssemblyQualifiedName.CompareTo(plugin.GetType().AssemblyQualifiedName) == 0)
                {
                    bReturn = true;
                    break;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Load DMS Adapter
        /// </summary>
        /// <param name="iTargetDMS">target dms setting defined by build defs</param>
        /// <param name="sErrorMessage">error message contains further desription if function returns false</param>
        /// <returns>true = success, false = fail</returns>
        public static bool LoadAdapter(int iTargetDMS, ref string sErrorMessage, bool bForceReload = false)
        {
            // The heading is written first so every failure path below only appends details to it;
            // each success path sets sErrorMessage to null, discarding the heading and anything
            // the caller passed in.
            sErrorMessage = sErrorMessage + GetTranslation("«i53.1.127»Fehler beim Laden des DMS-Adapters!\n");

            // A loaded adapter is reused unless a reload is forced; the heading goes as on a load.
            if (g_bAdapterLoaded && !bForceReload)
            {
                sErrorMessage = null;
                return true;
            }

            // Bounds are exclusive: 0 and 406 fail here, while a code such as 150 passes and is
            // rejected by the switch default instead.
            if (iTargetDMS <= (int)DMSTYPE.eMin || iTargetDMS >= (int)DMSTYPE.eMax)
            {
                sErrorMessage = sErrorMessage +
                    GetTranslation("«i53.1.86»Es existiert kein DMS mit dem Spezifizierer ") + iTargetDMS + ".\n\n";
                return false;
            }

            string sDMSDll = null;

            // Each known target maps to a DLL name in the executing assembly's folder, joined with
            // a backslash.
            switch ((DMSTYPE)iTargetDMS)
            {
                case (DMSTYPE.eFileSystem):
                    sDMSDll = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\FileAdapter.dll";
                    g_bCreateUnc = true;            // we need UNC path
                    break;
                case (DMSTYPE.eSharepoint2010):
                    sDMSDll = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\SharePoint2010.dll";
                    break;
                case (DMSTYPE.eSharepoint2013):
                    sDMSDll = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\SharePoint2013.dll";
                    break;
                case (DMSTYPE.eNScale):
                    sDMSDll = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\nscale7.dll";
                    break;
                case (DMSTYPE.eDocuWare51):
                    sDMSDll = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\DocuWare51c.dll";
                    break;
                case (DMSTYPE.eDocuWare68):
                    sDMSDll = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + @"\DocuWare68.dll";
                    break;
                default:
                    sErrorMessage = sErrorMessage +
                        GetTranslation("«i53.1.86»Es existiert kein DMS mit dem Spezifizierer ") + iTargetDMS + ".\n\n";
                    return false;
            }

            // If this folder cannot be seen, the path is retried through the mapped-drive table
            // below.
            string currentDir = Path.GetDirectoryName(sDMSDll);

            if (!Directory.Exists(currentDir))
            {
                sDMSDll = g_NetworkHelper.GetUncPath(sDMSDll); // verify if directory has network drive mapping and convert to UNC

                // GetUncPath returns an empty string when no mapped drive matches the root, which
                // ends the load with the folder named in the message.
                if (string.IsNullOrEmpty(sDMSDll))
                {
                    sErrorMessage = sErrorMessage + GetTranslation("«i53.1.128»Das aktuelle Verzeichnis ist nicht verfügbar.\nMöglichweise versuchen sie mit einem anderen Benutzerkonto auf ein gemapptes Laufwerk zuzugreifen.\nDieser Vorgang wird derzeit nicht unterstützt.\nVerzeichnis: ") + currentDir;
                    return false;
                }
            }

            try
            {
                // LoadFile loads from the exact path; a missing file or bad image throws, and the
                // catch below reports the path together with the full exception text.
                Assembly assm = Assembly.LoadFile(sDMSDll);
                // A load that registers no adapter fails without setting g_bAdapterLoaded.
                if (!ExtractPlugin(assm))
                {
                    sErrorMessage = sErrorMessage +
                        GetTranslation("«i53.1.87»Der DMS-Adapter konnte keine gültigen Plugins finden.\nPfad: ") +
                        sDMSDll + "\n";
                    return false;
                }
            }
            catch (Exception e)
            {
                sErrorMessage = sErrorMessage + GetTranslation("«i53.1.189»Stellen Sie sicher dass folgende Datei mit den verwendeten Binärdateien kompatibel ist:\nPfad: ") + sDMSDll + "\n\n";
                sErrorMessage = sErrorMessage + GetTranslation("«i53.1.190»Interne Meldung:\n") + e.ToString();
                return false;
            }
            // Only reached after at least one adapter was registered, so the forwarding methods
            // have a last entry to use.
            g_bAdapterLoaded = true;
            sErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Returns the id of the adapter it connected, or 0 on any failure. It loads the adapter
        /// (reusing a loaded one), takes the last registered entry, hands it the translation
        /// delegate, initializes it with the URL and metadata mapping, then connects with the
        /// credentials; when 0 comes back, sErrorMessage carries the adapter's or the exception's
        /// text.
        /// </summary>
        public static int Init(int iTargetDMS, String sUrl, String sUser, String sPass, String sDomain,
                t_MetaDataWithMapping[] aMeta, ref string sErrorMessage)
        {
            try
            {
                if (!LoadAdapter(iTargetDMS, ref sErrorMessage))
                    return 0;

                // The last entry is the adapter this load registered, or the one from an earlier
                // load when the loaded one was reused.
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);

                // Passes the static event's delegate by reference, so the adapter gets the same
                // handler that GetTranslation calls.
                entry.m_adapter.InitTranslation(ref EvtTranslate);

                // Only after a file system load does the adapter get the shared NetworkHelper;
                // otherwise the interface's default null is used.
                if (g_bCreateUnc)
                    entry.m_adapter.Init(sUrl, aMeta, g_NetworkHelper);
                else
                    entry.m_adapter.Init(sUrl, aMeta);

                // The connection result decides between the entry's id and 0; with two entries
                // registered, a successful connect returns 2.
                g_bReturn = entry.m_adapter.ConnectToDMS(sUser, sPass, sDomain, ref sErrorMessage);
                if (g_bReturn)
                    return entry.m_iId;
                return 0;
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return 0;
            }
        }

        /// <summary>
        /// Appends the adapter with an id one more than the current count, e.g. 1 for the first
        /// entry and 3 after two; this class never removes entries, so ids stay unique and equal
        /// position plus one.
        /// </summary>
        public static int CreateAdapter(IAdapter adapter)
        {
            t_AdapterID entry;
            entry.m_adapter = adapter;
            entry.m_iId = g_dmsList.Count + 1;
            g_dmsList.Add(entry);
            return entry.m_iId;
        }

        /// <summary>
        /// Disconnects the newest adapter only; its entry stays registered. With no adapter
        /// registered, ElementAt throws, so the exception text is appended and false returned.
        /// </summary>
        public static bool Disconnect(ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.DisconnectDMS(ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Forwards the check-in to the newest adapter; sDocumentID and sVersionID come back
        /// through the adapter's ref parameters.
        /// </summary>
        public static bool CheckIn(t_MetaDataWithMapping[] aData, String sDocPath, String sDmsArchiv,
            ref string sDocumentID, ref string sVersionID, ref string sErrorMessage, string sDmsDocFolder = "")
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.CheckIn(aData, sDocPath, sDmsArchiv, ref sDocumentID, ref sVersionID, ref sErrorMessage, sDmsDocFolder);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
            finally
            {
                // Runs on every outcome, so after any check-in the next LoadAdapter call performs
                // the full load instead of returning early.
                g_bAdapterLoaded = false;
            }
        }

        /// <summary>
        /// Returns the adapter's result string, or null when the call throws.
        /// </summary>
        public static string CheckOut(String sDocID, String sDmsArchiv, String sDestinationTempPath, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.CheckOut(sDocID, sDmsArchiv, sDestinationTempPath, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return null;
            }
        }

        /// <summary>
        /// Same forwarding and failure handling as CheckOut, calling GetDocumentForReading on the
        /// newest adapter.
        /// </summary>
        public static string GetDocumentForReading(string sDocID, String sDmsArchiv, String sDestinationTempPath, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.GetDocumentForReading(sDocID, sDmsArchiv, sDestinationTempPath, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return null;
            }
        }

        /// <summary>
        /// Forwards an update of an existing document; the new version id arrives through
        /// sVersionID, and false comes back when the call throws.
        /// </summary>
        public static bool Update(t_MetaDataWithMapping[] aData, String sDocumentID, String sDmsArchiv, String sDocTempPath,
            ref string sVersionID, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.Update(aData, sDocumentID, sDmsArchiv, sDocTempPath, ref sVersionID, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Forwards deletion to the newest adapter; false on exception, with its text appended.
        /// </summary>
        public static bool Remove(String sDocID, String sDmsArchiv, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.Remove(sDocID, sDmsArchiv, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Passes the activate or deactivate request through unchanged to the newest adapter.
        /// </summary>
        public static bool CheckVersionActivation(bool bActivate, String sDmsArchiv, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.CheckVersionActivation(bActivate, sDmsArchiv, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Forwards with bCheckOutVersion as given; the adapter's returned string goes back as is,
        /// null when an exception occurs.
        /// </summary>
        public static string GetDocumentVersion(String sDocumentID, String sDmsArchiv, String sDMSVersion,
            String sTempPath, bool bCheckOutVersion, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.GetDocumentVersion(sDocumentID, sDmsArchiv, sDMSVersion, sTempPath, bCheckOutVersion, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return null;
            }
        }

        /// <summary>
        /// doc is passed by reference, so the adapter may fill it or replace it with another
        /// Document.
        /// </summary>
        public static bool SyncFromDMS(String sDocumentID, String sDmsArchiv, ref Document doc, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.SyncFromDMS(sDocumentID, sDmsArchiv, ref doc, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Search for documents by metadata
        /// </summary>
        /// <param name="sDmsArchiv">archiv or repository
        /// used in local file system (fs):
        /// can only contain ONE lock object
        /// Valid examples: 
        /// "[C:\Test]" - will search for documents in base dir
        /// "[C:\Test] & [Order Number contains 22] & [sort-by Order Number desc]" - will return entries with 22 in filename sorted descending
        /// when calling a function test where structure is [Date]\[Order Number]\[Deliverer Number]-[Deliverer Name]-[Loading Point]
        /// Invalid examples: 
        /// "[C:\Test]\&[Date]"
        /// "[C:\Test]\&[Loading Point]" - as no such level is defined
        /// </param>
        public static bool SearchDocumentByMetadata(t_SearchDataWithMapping[] aSearch, String sDmsArchiv,
                ref List<Document> listDoc, ref string sErrorMessage)
        {
            // Reset first so a value from an earlier call cannot be returned; on exception the
            // method returns false directly.
            g_bReturn = false;
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                g_bReturn = entry.m_adapter.SearchDocumentByMetadata(aSearch, sDmsArchiv, ref listDoc, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
            return g_bReturn;
        }

        /// <summary>
        /// Overload returning only document id strings; the type of the ref list selects the
        /// matching adapter overload.
        /// </summary>
        public static bool SearchDocumentByMetadata(t_SearchDataWithMapping[] aSearch, String sDmsArchiv,
                ref List<String> listDocIds, ref string sErrorMessage)
        {
            g_bReturn = false;
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                g_bReturn = entry.m_adapter.SearchDocumentByMetadata(aSearch, sDmsArchiv, ref listDocIds, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
            return g_bReturn;
        }

        /// <summary>
        /// Same pattern as the search overloads, for a full-text query in the named archive.
        /// </summary>
        public static bool SearchByFullText(String sSearchText, String sDmsArchivName,
                ref List<String> listDocIds, ref string sErrorMessage)
        {
            g_bReturn = false;
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                g_bReturn = entry.m_adapter.SearchByFullText(sSearchText, sDmsArchivName, ref listDocIds, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
            return g_bReturn;
        }

        /// <summary>
        /// Returns the adapter's string, or null when it throws.
        /// </summary>
        public static String GetMetaValueAsString(String sDocID, String sDmsArchiv, String sMetaField,
            ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.GetMetaValueAsString(sDocID, sDmsArchiv, sMetaField, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return null;
            }
        }

        /// <summary>
        /// This method never changes bIsCheckedOut itself; only the adapter sets it.
        /// </summary>
        public static bool Exists(string sDocumentID, String sDmsArchiv, ref bool bIsCheckedOut, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.Exists(sDocumentID, sDmsArchiv, ref bIsCheckedOut, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Loads the adapter without forcing a reload, wires in translation, then asks it for the
        /// URL from the settings; null when loading fails or an exception occurs.
        /// </summary>
        public static string GetUrlFromSettings(int nTarget, Dictionary<string, string> settingsList, ref string sErrorMessage)
        {
            String sReturn = null;
            try
            {
                if (!LoadAdapter(nTarget, ref sErrorMessage, false))
                    return null;

                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                entry.m_adapter.InitTranslation(ref EvtTranslate);
                sReturn = entry.m_adapter.GetUrlFromSettings(settingsList, ref sErrorMessage);
                return sReturn;
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
            }
            return sReturn;
        }

        /// <summary>
        /// Asks the newest adapter whether it supports eFunction; false also when no adapter is
        /// registered or the call throws.
        /// </summary>
        public static bool IsSupportedByAdapter(SUPPORTEDFUNCTION eFunction, ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                return entry.m_adapter.IsSupportedByAdapter(eFunction, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
                return false;
            }
        }

        /// <summary>
        /// Returns nothing, so failure shows only as text appended to sErrorMessage.
        /// </summary>
        public static void SetDmsFlags(bool bUpdateMetaData, bool bCreateVersion,
            bool bCreateFolderIfNotExist, bool bShowCheckedOutDocuments, bool bOverwriteCheckin,
            ref string sErrorMessage)
        {
            try
            {
                int count = g_dmsList.Count;
                t_AdapterID entry = g_dmsList.ElementAt(count - 1);
                entry.m_adapter.SetDmsFlags(bUpdateMetaData, bCreateVersion, bCreateFolderIfNotExist,
                    bShowCheckedOutDocuments, bOverwriteCheckin, ref sErrorMessage);
            }
            catch (Exception ex)
            {
                sErrorMessage = sErrorMessage + ex.ToString() + "\n";
            }
        }

        /// <summary>
        /// Falls back to the original text, so messages stay readable when no handler is
        /// subscribed.
        /// </summary>
        private static string GetTranslation(string sText)
        {
            string sReturn = sText;

            if (EvtTranslate != null)
                sReturn = EvtTranslate(sText);

            return sReturn;
        }
    } // class
}
