// Stand-in for the file-system DMS adapter plug-in (DMS code 100, FileAdapter.dll) that
// DMSAdapter.Navigator loads from the folder of DMSAdapter.dll; the real plug-in and the document
// stores behind the other DMS codes cannot be had here. This one keeps the documents in a folder
// on this machine, the URL given to Init:
//   <archive>\...\<id>\<n>_<file name>   copy of the file for version n (1, 2, ...)
//   <archive>\...\<id>\metadata.txt      one line per field: DMS field, PIT attribute, data type, value
//   <archive>\...\<id>\checkedout.txt    present while the document is checked out (user name)
//   <archive>\noversions.txt             present while version handling is switched off
//   <url>\lastid.txt                     last document id handed out
// The archive is a folder: empty for the URL itself, a path relative to it or an absolute path,
// optionally in brackets ("[C:\Test]"). GetUrlFromSettings reads the setting "Url".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DMSAdapter;

namespace FileAdapter
{
    public class FileSystemAdapter : IAdapter
    {
        private const string c_sMetaFile = "metadata.txt";
        private const string c_sCheckedOutFile = "checkedout.txt";
        private const string c_sNoVersionFile = "noversions.txt";
        private const string c_sLastIdFile = "lastid.txt";

        private string m_sRoot;
        private t_MetaDataWithMapping[] m_aMapping = new t_MetaDataWithMapping[0];
        private string m_sUser;
        private bool m_bConnected = false;
        private bool m_bUpdateMetaData = false;
        private bool m_bCreateVersion = false;
        private bool m_bCreateFolderIfNotExist = false;
        private bool m_bShowCheckedOutDocuments = false;
        private bool m_bOverwriteCheckin = false;
        private DelegateEvtTranslate m_EvtTranslate;

        public void Init(string sUrl, t_MetaDataWithMapping[] aData, NetworkHelper networkHelper = null)
        {
            // The folder is used as given; the helper for mapped network drives is not needed.
            m_sRoot = sUrl;
            if (aData != null)
                m_aMapping = aData;
        }

        public bool ConnectToDMS(String sUser, String sPass, String sDomain, ref string sErrorMessage)
        {
            // A folder has no accounts: the user is only recorded with a check-out.
            if (string.IsNullOrEmpty(m_sRoot) || !Directory.Exists(m_sRoot))
            {
                sErrorMessage = sErrorMessage + GetTranslation("Das Ablageverzeichnis existiert nicht: ") + m_sRoot + "\n";
                return false;
            }
            m_sUser = sUser;
            m_bConnected = true;
            return true;
        }

        public bool DisconnectDMS(ref string sErrorMessage)
        {
            m_bConnected = false;
            return true;
        }

        public string GetUrlFromSettings(Dictionary<string, string> dictSettings, ref string sErrorMessage)
        {
            string sUrl = null;
            if (dictSettings == null || !dictSettings.TryGetValue("Url", out sUrl))
                sErrorMessage = sErrorMessage + GetTranslation("Die Einstellung 'Url' fehlt.") + "\n";
            return sUrl;
        }

        public void SetDmsFlags(bool bUpdateMetaData, bool bCreateVersion, bool bCreateFolderIfNotExist,
            bool bShowCheckedOutDocuments, bool bOverwriteCheckin, ref string sErrorMessage)
        {
            m_bUpdateMetaData = bUpdateMetaData;
            m_bCreateVersion = bCreateVersion;
            m_bCreateFolderIfNotExist = bCreateFolderIfNotExist;
            m_bShowCheckedOutDocuments = bShowCheckedOutDocuments;
            m_bOverwriteCheckin = bOverwriteCheckin;
        }

        public bool IsActive(ref string sErrorMessage)
        {
            return m_bConnected && Directory.Exists(m_sRoot);
        }

        public bool CheckIn(t_MetaDataWithMapping[] aData, string sDocPath, String sDmsArchiv,
            ref string sDocumentID, ref string VersionID, ref string sErrorMessage, string sDmsDocFolder)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            if (sArchiv == null || !IsExistingFile(sDocPath, ref sErrorMessage))
                return false;

            string sFolder;
            if (string.IsNullOrEmpty(sDocumentID))
            {
                string sTarget = Path.Combine(sArchiv, sDmsDocFolder ?? "");
                if (!Directory.Exists(sTarget) && !m_bCreateFolderIfNotExist)
                {
                    sErrorMessage = sErrorMessage + GetTranslation("Der Ordner existiert nicht: ") + sTarget + "\n";
                    return false;
                }
                sDocumentID = NextDocumentID();
                sFolder = Path.Combine(sTarget, sDocumentID);
                Directory.CreateDirectory(sFolder);
            }
            else
            {
                // A given id names a stored document; checked in again it needs a check-out first
                // or the overwrite flag.
                sFolder = GetDocumentFolder(sDocumentID, sArchiv, ref sErrorMessage);
                if (sFolder == null)
                    return false;
                if (!IsCheckedOut(sFolder) && !m_bOverwriteCheckin)
                {
                    sErrorMessage = sErrorMessage + GetTranslation("Das Dokument ist bereits eingecheckt: ") + sDocumentID + "\n";
                    return false;
                }
            }
            VersionID = StoreVersion(sFolder, sDocPath, IsVersioningActive(sArchiv));
            WriteMetaData(sFolder, aData);
            File.Delete(Path.Combine(sFolder, c_sCheckedOutFile));
            return true;
        }

        public bool Update(t_MetaDataWithMapping[] aData, String sDocumentID, String sDmsArchiv,
            String sTempDocPath, ref string sVersionID, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            if (sArchiv == null)
                return false;
            string sFolder = GetDocumentFolder(sDocumentID, sArchiv, ref sErrorMessage);
            if (sFolder == null || !IsExistingFile(sTempDocPath, ref sErrorMessage))
                return false;

            // Without bCreateVersion the latest version is replaced.
            sVersionID = StoreVersion(sFolder, sTempDocPath, m_bCreateVersion && IsVersioningActive(sArchiv));
            if (m_bUpdateMetaData)
                WriteMetaData(sFolder, aData);
            return true;
        }

        public String CheckOut(String sDocID, String sDmsArchiv, String sDestination, ref string sErrorMessage)
        {
            return GetDocumentVersion(sDocID, sDmsArchiv, null, sDestination, true, ref sErrorMessage);
        }

        public String GetDocumentForReading(string sDocID, String sDmsArchiv, String sDestination, ref string sErrorMessage)
        {
            return GetDocumentVersion(sDocID, sDmsArchiv, null, sDestination, false, ref sErrorMessage);
        }

        public bool Remove(String sDocumentID, String sDmsArchiv, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            string sFolder = sArchiv == null ? null : GetDocumentFolder(sDocumentID, sArchiv, ref sErrorMessage);
            if (sFolder == null)
                return false;
            Directory.Delete(sFolder, true);
            return true;
        }

        public bool Exists(string sDocumentID, String sDmsArchiv, ref bool bIsCheckedOut, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            string sFolder = sArchiv == null ? null : FindDocument(sDocumentID, sArchiv);
            bIsCheckedOut = sFolder != null && IsCheckedOut(sFolder);
            return sFolder != null;
        }

        public String GetMetaValueAsString(String sDocID, String sDmsArchiv, String sMetaField, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            string sFolder = sArchiv == null ? null : GetDocumentFolder(sDocID, sArchiv, ref sErrorMessage);
            if (sFolder == null)
                return null;
            foreach (t_MetaDataWithMapping meta in ReadMetaData(sFolder))
            {
                if (string.Compare(meta.m_sDMSfield, sMetaField, true) == 0)
                    return (string)meta.m_objValue;
            }
            sErrorMessage = sErrorMessage + GetTranslation("Das Metadatenfeld existiert nicht: ") + sMetaField + "\n";
            return null;
        }

        /// <summary>
        /// An empty version means the latest one; with bCheckOutVersion the document is checked
        /// out, which fails while it is checked out already.
        /// </summary>
        public String GetDocumentVersion(String sDocumentID, String sDmsArchiv, String sDMSVersion, String sTempPath,
            bool bCheckOutVersion, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            string sFolder = sArchiv == null ? null : GetDocumentFolder(sDocumentID, sArchiv, ref sErrorMessage);
            if (sFolder == null)
                return null;

            int iVersion = CountVersions(sFolder);
            if (!string.IsNullOrEmpty(sDMSVersion) && !int.TryParse(sDMSVersion, out iVersion))
                iVersion = 0;
            string sVersionFile = GetVersionFile(sFolder, iVersion);
            if (sVersionFile == null)
            {
                sErrorMessage = sErrorMessage + GetTranslation("Die Version existiert nicht: ") + sDocumentID + " / " + sDMSVersion + "\n";
                return null;
            }
            if (bCheckOutVersion && IsCheckedOut(sFolder))
            {
                sErrorMessage = sErrorMessage + GetTranslation("Das Dokument ist bereits ausgecheckt: ") + sDocumentID + "\n";
                return null;
            }

            string sFileName = Path.GetFileName(sVersionFile);
            Directory.CreateDirectory(sTempPath);
            string sTarget = Path.Combine(sTempPath, sFileName.Substring(sFileName.IndexOf('_') + 1));
            File.Copy(sVersionFile, sTarget, true);
            if (bCheckOutVersion)
                File.WriteAllText(Path.Combine(sFolder, c_sCheckedOutFile), m_sUser ?? "");
            return sTarget;
        }

        public bool CheckVersionActivation(bool bActivate, String sDmsArchiv, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            if (sArchiv == null)
                return false;
            if (bActivate)
                File.Delete(Path.Combine(sArchiv, c_sNoVersionFile));
            else
                File.WriteAllText(Path.Combine(sArchiv, c_sNoVersionFile), "");
            return true;
        }

        /// <summary>
        /// Reads the fields mapped at Init, or all stored fields when Init had no mapping.
        /// </summary>
        public bool SyncFromDMS(String sDocumentID, String sDmsArchiv, ref Document doc, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            string sFolder = sArchiv == null ? null : GetDocumentFolder(sDocumentID, sArchiv, ref sErrorMessage);
            if (sFolder == null)
                return false;

            doc = new Document();
            doc.ID = Path.GetFileName(sFolder);
            foreach (t_MetaDataWithMapping meta in ReadMetaData(sFolder))
            {
                int i = Array.FindIndex(m_aMapping, m => string.Compare(m.m_sDMSfield, meta.m_sDMSfield, true) == 0);
                if (m_aMapping.Length == 0 || i >= 0)
                    doc.DocProperties.Add(new DocProperty() { Name = meta.m_sDMSfield, Value = meta.m_objValue,
                        PitName = i >= 0 ? m_aMapping[i].m_sPitAttribute : meta.m_sPitAttribute });
            }
            return true;
        }

        public bool SearchDocumentByMetadata(t_SearchDataWithMapping[] aSearch, String sDmsArchiv,
                ref List<Document> listDoc, ref string sErrorMessage)
        {
            List<string> listFolders = SearchFolders(aSearch, null, sDmsArchiv, ref sErrorMessage);
            if (listFolders == null)
                return false;
            if (listDoc == null)
                listDoc = new List<Document>();
            foreach (string sFolder in listFolders)
            {
                Document doc = new Document();
                doc.ID = Path.GetFileName(sFolder);
                foreach (t_MetaDataWithMapping meta in ReadMetaData(sFolder))
                    doc.DocProperties.Add(new DocProperty() { Name = meta.m_sDMSfield, Value = meta.m_objValue, PitName = meta.m_sPitAttribute });
                listDoc.Add(doc);
            }
            return true;
        }

        public bool SearchDocumentByMetadata(t_SearchDataWithMapping[] aSearch, String sDmsArchiv,
                ref List<String> sListDoc, ref string sErrorMessage)
        {
            return AddIds(SearchFolders(aSearch, null, sDmsArchiv, ref sErrorMessage), ref sListDoc);
        }

        /// <summary>
        /// Finds the text in a metadata value or in the latest version of the file.
        /// </summary>
        public bool SearchByFullText(String sSearchText, String sDmsArchivName,
                ref List<String> listDocIds, ref string sErrorMessage)
        {
            return AddIds(SearchFolders(null, sSearchText ?? "", sDmsArchivName, ref sErrorMessage), ref listDocIds);
        }

        public bool HasValidMetaFields(ref t_MetaDataWithMapping[] aData, ref string sErrorMessage)
        {
            return aData != null && aData.All(m => !string.IsNullOrEmpty(m.m_sDMSfield));
        }

        public bool IsValidTargetArchiv(string sArchiv, ref string sErrorMessage)
        {
            return GetArchivFolder(sArchiv, ref sErrorMessage) != null;
        }

        public bool IsValidID(string sDocId, ref string sErrorMessage)
        {
            int iId;
            return int.TryParse(sDocId, out iId) && iId > 0;
        }

        public bool IsSupportedByAdapter(SUPPORTEDFUNCTION eFunction, ref string sErrorMessage)
        {
            if (eFunction != SUPPORTEDFUNCTION.eError && Enum.IsDefined(typeof(SUPPORTEDFUNCTION), eFunction))
                return true;
            sErrorMessage = sErrorMessage + GetTranslation("Die Funktion wird nicht unterstützt: ") + eFunction + "\n";
            return false;
        }

        public void InitTranslation(ref DelegateEvtTranslate EvtTranslate)
        {
            m_EvtTranslate = EvtTranslate;
        }

        public string GetTranslation(string sText)
        {
            if (m_EvtTranslate != null)
                return m_EvtTranslate(sText);
            return sText;
        }

        private string GetArchivFolder(string sDmsArchiv, ref string sErrorMessage)
        {
            if (!m_bConnected)
            {
                sErrorMessage = sErrorMessage + GetTranslation("Keine Verbindung zur Dokumentenablage.") + "\n";
                return null;
            }
            // Path.Combine keeps an absolute archive path as it is.
            string sArchiv = Path.Combine(m_sRoot, (sDmsArchiv ?? "").Trim().TrimStart('[').TrimEnd(']'));
            if (!Directory.Exists(sArchiv))
            {
                sErrorMessage = sErrorMessage + GetTranslation("Das Archiv existiert nicht: ") + sArchiv + "\n";
                return null;
            }
            return sArchiv;
        }

        private static string FindDocument(string sDocumentID, string sArchiv)
        {
            return Directory.GetFiles(sArchiv, c_sMetaFile, SearchOption.AllDirectories).Select(Path.GetDirectoryName)
                .FirstOrDefault(s => string.Compare(Path.GetFileName(s), sDocumentID, true) == 0);
        }

        private string GetDocumentFolder(string sDocumentID, string sArchiv, ref string sErrorMessage)
        {
            string sFolder = FindDocument(sDocumentID, sArchiv);
            if (sFolder == null)
                sErrorMessage = sErrorMessage + GetTranslation("Das Dokument existiert nicht: ") + sDocumentID + "\n";
            return sFolder;
        }

        private bool IsExistingFile(string sPath, ref string sErrorMessage)
        {
            if (File.Exists(sPath))
                return true;
            sErrorMessage = sErrorMessage + GetTranslation("Die Datei existiert nicht: ") + sPath + "\n";
            return false;
        }

        private static bool IsCheckedOut(string sFolder)
        {
            return File.Exists(Path.Combine(sFolder, c_sCheckedOutFile));
        }

        private static bool IsVersioningActive(string sArchiv)
        {
            return !File.Exists(Path.Combine(sArchiv, c_sNoVersionFile));
        }

        private string NextDocumentID()
        {
            string sFile = Path.Combine(m_sRoot, c_sLastIdFile);
            int iId = File.Exists(sFile) ? int.Parse(File.ReadAllText(sFile).Trim()) + 1 : 1;
            File.WriteAllText(sFile, iId.ToString());
            return iId.ToString();
        }

        private static int GetVersionNumber(string sFile)
        {
            int iVersion;
            string sName = Path.GetFileName(sFile);
            int i = sName.IndexOf('_');
            return i > 0 && int.TryParse(sName.Substring(0, i), out iVersion) ? iVersion : 0;
        }

        private static int CountVersions(string sFolder)
        {
            return Directory.GetFiles(sFolder).Select(GetVersionNumber).DefaultIfEmpty(0).Max();
        }

        private static string GetVersionFile(string sFolder, int iVersion)
        {
            return iVersion > 0 ? Directory.GetFiles(sFolder).FirstOrDefault(s => GetVersionNumber(s) == iVersion) : null;
        }

        /// <summary>
        /// Adds the file as the next version, or replaces the latest one; returns the version.
        /// </summary>
        private static string StoreVersion(string sFolder, string sDocPath, bool bNewVersion)
        {
            int iVersion = CountVersions(sFolder);
            if (bNewVersion || iVersion == 0)
                iVersion++;
            else
                File.Delete(GetVersionFile(sFolder, iVersion));
            File.Copy(sDocPath, Path.Combine(sFolder, iVersion + "_" + Path.GetFileName(sDocPath)), true);
            return iVersion.ToString();
        }

        private static List<t_MetaDataWithMapping> ReadMetaData(string sFolder)
        {
            List<t_MetaDataWithMapping> listMeta = new List<t_MetaDataWithMapping>();
            foreach (string sLine in File.ReadAllLines(Path.Combine(sFolder, c_sMetaFile)))
            {
                string[] aPart = sLine.Split(new char[] { '\t' }, 4);
                if (aPart.Length == 4)
                    listMeta.Add(new t_MetaDataWithMapping() { m_sDMSfield = aPart[0], m_sPitAttribute = aPart[1], m_sDataType = aPart[2], m_objValue = aPart[3] });
            }
            return listMeta;
        }

        /// <summary>
        /// Adds the fields, or replaces the stored value of a field with the same DMS name.
        /// </summary>
        private static void WriteMetaData(string sFolder, t_MetaDataWithMapping[] aData)
        {
            string sFile = Path.Combine(sFolder, c_sMetaFile);
            List<t_MetaDataWithMapping> listMeta = File.Exists(sFile) ? ReadMetaData(sFolder) : new List<t_MetaDataWithMapping>();
            foreach (t_MetaDataWithMapping data in aData ?? new t_MetaDataWithMapping[0])
            {
                t_MetaDataWithMapping meta = data;
                meta.m_objValue = ValueAsString(data.m_objValue);
                int i = listMeta.FindIndex(m => string.Compare(m.m_sDMSfield, data.m_sDMSfield, true) == 0);
                if (i >= 0)
                    listMeta[i] = meta;
                else
                    listMeta.Add(meta);
            }
            File.WriteAllLines(sFile, listMeta.Select(m => m.m_sDMSfield + "\t" + m.m_sPitAttribute + "\t" + m.m_sDataType + "\t" + m.m_objValue));
        }

        /// <summary>
        /// Timestamps are stored sortable (yyyy-MM-ddTHH:mm:ss), numbers in invariant form; tabs
        /// and line breaks become spaces, since a field takes one line.
        /// </summary>
        private static string ValueAsString(object objValue)
        {
            string sValue = objValue is DateTime ? ((DateTime)objValue).ToString("s") : Convert.ToString(objValue, CultureInfo.InvariantCulture);
            return (sValue ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        /// <summary>
        /// The documents of the archive meeting every condition (aSearch) or holding the text
        /// (sFullText); checked-out ones only with bShowCheckedOutDocuments. Null on error.
        /// </summary>
        private List<string> SearchFolders(t_SearchDataWithMapping[] aSearch, string sFullText, string sDmsArchiv, ref string sErrorMessage)
        {
            string sArchiv = GetArchivFolder(sDmsArchiv, ref sErrorMessage);
            if (sArchiv == null)
                return null;

            List<string> listFolders = new List<string>();
            foreach (string sFile in Directory.GetFiles(sArchiv, c_sMetaFile, SearchOption.AllDirectories).OrderBy(s => s))
            {
                string sFolder = Path.GetDirectoryName(sFile);
                if (IsCheckedOut(sFolder) && !m_bShowCheckedOutDocuments)
                    continue;
                List<t_MetaDataWithMapping> listMeta = ReadMetaData(sFolder);
                if (sFullText != null)
                {
                    string sVersionFile = GetVersionFile(sFolder, CountVersions(sFolder));
                    if (listMeta.Any(m => Contains((string)m.m_objValue, sFullText)) ||
                        (sVersionFile != null && Contains(File.ReadAllText(sVersionFile), sFullText)))
                        listFolders.Add(sFolder);
                }
                else if ((aSearch ?? new t_SearchDataWithMapping[0]).All(s => IsMatch(Path.GetFileName(sFolder), listMeta, s)))
                    listFolders.Add(sFolder);
            }
            return listFolders;
        }

        private static bool AddIds(List<string> listFolders, ref List<String> listDocIds)
        {
            if (listFolders == null)
                return false;
            if (listDocIds == null)
                listDocIds = new List<string>();
            listDocIds.AddRange(listFolders.Select(Path.GetFileName));
            return true;
        }

        private static bool Contains(string sText, string sPart)
        {
            return sText.IndexOf(sPart, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Operators and data types by their Navigator names; without an operator a string value
        /// is searched with contains, any other value with equals.
        /// </summary>
        private static bool IsMatch(string sDocumentID, List<t_MetaDataWithMapping> listMeta, t_SearchDataWithMapping search)
        {
            t_MetaDataWithMapping cond = search.m_MetaDataWithMapping;
            string sValue = ValueAsString(cond.m_objValue);
            if (search.m_bIsDmsId)
                return string.Compare(sDocumentID, sValue, true) == 0;

            int i = listMeta.FindIndex(m => string.Compare(m.m_sDMSfield, cond.m_sDMSfield, true) == 0);
            string sStored = i >= 0 ? (string)listMeta[i].m_objValue : null;
            Navigator.SEARCHOPERATOR eOperator = Navigator.GetSearchOperator(search.m_sOperator);
            if (eOperator == Navigator.SEARCHOPERATOR.eIsNull)
                return string.IsNullOrEmpty(sStored);
            if (sStored == null)
                return false;
            if (eOperator == Navigator.SEARCHOPERATOR.eError)
                eOperator = cond.m_objValue is string ? Navigator.SEARCHOPERATOR.eContains : Navigator.SEARCHOPERATOR.eEquals;

            switch (eOperator)
            {
                case Navigator.SEARCHOPERATOR.eContains:
                    return Contains(sStored, sValue);
                case Navigator.SEARCHOPERATOR.eStartsWith:
                    return sStored.StartsWith(sValue, StringComparison.OrdinalIgnoreCase);
                case Navigator.SEARCHOPERATOR.eEndsWith:
                    return sStored.EndsWith(sValue, StringComparison.OrdinalIgnoreCase);
            }
            int iCompare = Compare(sStored, sValue, Navigator.GetDataType(cond.m_sDataType ?? listMeta[i].m_sDataType));
            if (eOperator == Navigator.SEARCHOPERATOR.eGreater)
                return iCompare > 0;
            if (eOperator == Navigator.SEARCHOPERATOR.eLess)
                return iCompare < 0;
            return iCompare == 0;
        }

        /// <summary>
        /// Numbers and timestamps compare by value when both sides parse, anything else as text.
        /// </summary>
        private static int Compare(string sStored, string sValue, Navigator.DATATYPE eType)
        {
            double d1, d2;
            DateTime t1, t2;
            if ((eType == Navigator.DATATYPE.eInt32 || eType == Navigator.DATATYPE.eFloat80) &&
                double.TryParse(sStored, NumberStyles.Float, CultureInfo.InvariantCulture, out d1) &&
                double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d2))
                return d1.CompareTo(d2);
            if ((eType == Navigator.DATATYPE.eDate || eType == Navigator.DATATYPE.eTime) &&
                DateTime.TryParse(sStored, CultureInfo.InvariantCulture, DateTimeStyles.None, out t1) &&
                DateTime.TryParse(sValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out t2))
                return t1.CompareTo(t2);
            return string.Compare(sStored, sValue, StringComparison.OrdinalIgnoreCase);
        }
    }
}
