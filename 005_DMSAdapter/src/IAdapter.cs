using System;
using System.Collections.Generic;

namespace DMSAdapter
{
    /// <summary>
    /// One mapped attribute: application name, DMS field and value with their types.
    /// </summary>
    public struct t_MetaDataWithMapping
    {
        /// <summary>
        /// PIT attribute name
        /// </summary>
        public String m_sPitAttribute;
        /// <summary>
        /// Field Name in DMS
        /// </summary>
        public String m_sDMSfield;
        /// <summary>
        /// DMS Index, optional parameter for SharePoint columns (not mandatory yet)
        /// </summary>
        public string m_sDMSindex;
        /// <summary>
        /// Actual value
        /// </summary>
        public object m_objValue;
        /// <summary>
        /// PIT data type 
        /// </summary>
        public string m_sDataType;
        /// <summary>
        /// DMS data type (optional)
        /// </summary>
        public string m_sDmsDataType;
    };

    /// <summary>
    /// One search condition built on a mapped attribute.
    /// </summary>
    public struct t_SearchDataWithMapping
    {
        /// <summary>
        /// Meta row info
        /// </summary>
        public t_MetaDataWithMapping m_MetaDataWithMapping;
        /// <summary>
        /// Is the propertyName referring to the dmsIndex?
        /// - m1.PropertyName should be set to DMSFieldName
        /// - m1.Value shoud be set to a valid doc id, AIFs can ignore other parameter then
        /// </summary>
        public bool m_bIsDmsId;
        /// <summary>
        /// search inactive archive for metadata?
        /// Not necessary if only Id is being retrieved
        /// </summary>
        public bool m_bIsInactive;
        /// <summary>
        /// By default if value is a string, the operator contains
        /// </summary>
        public string m_sOperator;
    };

    /// <summary>
    /// AIF node plugins template for all DMS adapters
    /// All AIFs must conform to this template
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// Init connection parameters here. Metadata will be stored here as well.
        /// </summary>
        void Init(string sUrl, t_MetaDataWithMapping[] aData, NetworkHelper networkHelper = null);

        /// <summary>
        /// Connect Plugin to DMS here
        /// </summary>
        bool ConnectToDMS(String sUser, String sPass, String sDomain, ref string sErrorMessage);

        /// <summary>
        /// Disconnect Plugin to DMS here if necessary
        /// </summary>
        bool DisconnectDMS(ref string sErrorMessage);

        /// <summary>
        /// Extracts url from Xml settings definition
        /// </summary>
        string GetUrlFromSettings(Dictionary<string, string> dictSettings, ref string sErrorMessage);

        /// <summary>
        /// Sets common flags for DMS Adapters
        /// </summary>
        /// <param name="bUpdateMetaData">auto-update metadata when creating new version</param>
        /// <param name="bCreateVersion">automatically create new version when updateing document</param>
        /// <param name="bCreateFolderIfNotExist">automatically create folder if not exist in document structure</param>
        /// <param name="bShowCheckedOutDocuments">if set, already checked out documents are NOT ignored in search process</param>
        /// <param name="bOverwriteCheckin">if set, don't raise an error message if a document is already checked in</param>
        void SetDmsFlags(bool bUpdateMetaData, bool bCreateVersion, bool bCreateFolderIfNotExist,
            bool bShowCheckedOutDocuments, bool bOverwriteCheckin, ref string sErrorMessage);

        /// <summary>
        /// Not called by Navigator.
        /// </summary>
        bool IsActive(ref string sErrorMessage);

        /// <summary>
        /// Uploads (and overwrites) a document to DMS and adds or updates the specified metadata
        /// </summary>
        /// <param name="sDocPath">relative document path in file system</param>
        /// <param name="sDmsArchiv">optional path hierarchy in doc management system (i.e. /document/customer/order)</param>
        /// <param name="sDocumentID">DMS doc ID</param>
        /// <param name="VersionID">DMS version ID</param>
        bool CheckIn(t_MetaDataWithMapping[] aData, string sDocPath, String sDmsArchiv,
            ref string sDocumentID, ref string VersionID, ref string sErrorMessage, string sDmsDocFolder);

        /// <summary>
        /// Stores a new version of an existing document; sVersionID receives the DMS version ID.
        /// </summary>
        bool Update(t_MetaDataWithMapping[] aData, String sDocumentID, String sDmsArchiv,
            String sTempDocPath, ref string sVersionID, ref string sErrorMessage);

        /// <summary>
        /// Checks if a doc is not checked out already and copies a file from DMS to local doc path
        /// </summary>
        String CheckOut(String sDocID, String sDmsArchiv, String sDestination, ref string sErrorMessage);

        /// <summary>
        /// Always copies new version from server to local drive
        /// </summary>
        String GetDocumentForReading(string sDocID, String sDmsArchiv, String sDestination, ref string sErrorMessage);

        /// <summary>
        /// Deletes the document with the given ID from the archive.
        /// </summary>
        bool Remove(String sDocumentID, String sDmsArchiv, ref string sErrorMessage);

        /// <summary>
        /// Checks if document with specified Id exists (and is checked out optionally)
        /// </summary>
        bool Exists(string sDocumentID, String sDmsArchiv, ref bool bIsCheckedOut, ref string sErrorMessage);

        /// <summary>
        /// Retrieves one metadata value as string (timestamps are formatted according to DocuWare 5.1 / SharePoint 2007)
        /// </summary>
        String GetMetaValueAsString(String sDocID, String sDmsArchiv, String sMetaField, ref string sErrorMessage);
       
        /// <summary>
        /// downloads specific document version and returns the path (temporary actually)
        /// </summary>
        String GetDocumentVersion(String sDocumentID, String sDmsArchiv, String sDMSVersion, String sTempPath,
            bool bCheckOutVersion, ref string sErrorMessage);
        /// <summary>
        /// Activate / deactivate the document version handling in the DMS
        /// </summary>
        bool CheckVersionActivation(bool bActivate, String sDmsArchiv, ref string sErrorMessage);
        /// <summary>
        /// Reads all meta data retrieved for mapping from DMS
        /// </summary>
        bool SyncFromDMS(String sDocumentID, String sDmsArchiv, ref Document doc, ref string sErrorMessage);
        /// <summary>
        /// Returns full Document object metadataList
        /// </summary>
        bool SearchDocumentByMetadata(t_SearchDataWithMapping[] aSearch, String sDmsArchiv,
                ref List<Document> listDoc, ref string sErrorMessage);

        /// <summary>
        /// Returns a list of document Id's
        /// for each row listed
        /// </summary>
        bool SearchDocumentByMetadata(t_SearchDataWithMapping[] aSearch, String sDmsArchiv,
                ref List<String> sListDoc, ref string sErrorMessage);
        /// <summary>
        /// Full text search returns only matching document Ids
        /// </summary>
        bool SearchByFullText(String sSearchText, String sDmsArchivName,
                ref List<String> listDocIds, ref string sErrorMessage);
        /// <summary>
        /// Validation helpers not called by Navigator.
        /// </summary>
        bool HasValidMetaFields(ref t_MetaDataWithMapping[] aData, ref string sErrorMessage);
        bool IsValidTargetArchiv(string sArchiv, ref string sErrorMessage);
        bool IsValidID(string sDocId, ref string sErrorMessage);

        /// <summary>
        /// Called with SUPPORTEDFUNCTION values; the plugin decides which it serves.
        /// </summary>
        bool IsSupportedByAdapter(SUPPORTEDFUNCTION eFunction, ref string sErrorMessage);
        /// <summary>
        /// Passed by ref so the plugin gets the current subscriber list of Navigator's event.
        /// </summary>
        void InitTranslation(ref DelegateEvtTranslate EvtTranslate);
        string GetTranslation(string sText);
    };
}
