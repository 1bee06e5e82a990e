/*
 * Runs the DMS adapter's Navigator through one document's life in a fixed order: Init, CheckIn,
 * search, CheckOut, version read, Remove, Disconnect. If Init returns zero the run ends; otherwise
 * CheckIn returns the document and version IDs through ref, and the later calls use them. Each
 * call reports trouble in a ref error string. The string is reset to null before every call, so
 * Show prints only that call's message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DMSAdapter;

// Example host of the DMS adapter: loads the file-system adapter (DMS code 100) over the store
// folder, checks the document in with two metadata fields, searches for it, checks it out,
// reads its version, removes it and disconnects, printing each result.
// Arguments: store folder, document file, folder for the checked-out copies.
class Program
{
    static void Main(string[] args)
    {
        string sStore = args[0], sDocPath = args[1], sTempPath = args[2];
        string sError = null;

        // Returns the adapter id, and 0 ends the run just below; the DMS type is passed as the
        // enum's int value and the mapping list is empty.
        int iId = Navigator.Init((int)Navigator.DMSTYPE.eFileSystem, sStore, Environment.UserName, "", "",
            new t_MetaDataWithMapping[0], ref sError);
        Console.WriteLine("Init: adapter " + iId + Show(sError));
        if (iId == 0)
            return;

        // Each entry pairs the pit attribute name with its DMS field name and names the value's
        // type by the string form of a Navigator.DATATYPE, so the DateTime goes in tagged as a
        // date.
        t_MetaDataWithMapping[] aMeta = new t_MetaDataWithMapping[]
        {
            new t_MetaDataWithMapping() { m_sPitAttribute = "OrderNo", m_sDMSfield = "Order Number", m_objValue = "4711-22",
                m_sDataType = Navigator.GetDataTypeAsString(Navigator.DATATYPE.eString) },
            new t_MetaDataWithMapping() { m_sPitAttribute = "DeliveryDate", m_sDMSfield = "Delivery Date", m_objValue = new DateTime(2026, 12, 10),
                m_sDataType = Navigator.GetDataTypeAsString(Navigator.DATATYPE.eDate) }
        };
        string sDocumentID = null, sVersionID = null;
        sError = null;
        bool bOk = Navigator.CheckIn(aMeta, sDocPath, "", ref sDocumentID, ref sVersionID, ref sError);
        Console.WriteLine("CheckIn: " + bOk + ", id " + sDocumentID + ", version " + sVersionID + Show(sError));

        // Searches by DMS field name, not by pit attribute; "22" with the contains operator
        // matches the "4711-22" checked in above.
        t_SearchDataWithMapping[] aSearch = new t_SearchDataWithMapping[]
        {
            new t_SearchDataWithMapping() { m_MetaDataWithMapping = new t_MetaDataWithMapping() { m_sDMSfield = "Order Number", m_objValue = "22",
                m_sDataType = "string" }, m_sOperator = Navigator.GetSearchOperatorAsString(Navigator.SEARCHOPERATOR.eContains) }
        };
        List<Document> listDoc = new List<Document>();
        sError = null;
        bOk = Navigator.SearchDocumentByMetadata(aSearch, "", ref listDoc, ref sError);
        Console.WriteLine("Search [Order Number contains 22]: " + bOk + ", " + listDoc.Count + " found" + Show(sError));
        foreach (Document doc in listDoc)
            foreach (DocProperty prop in doc.DocProperties)
                Console.WriteLine("  " + doc.ID + ": " + prop.Name + " (" + prop.PitName + ") = " + prop.Value);

        sError = null;
        // CheckOut returns the copy's path under sTempPath, or null, which the next line checks
        // before reading the file.
        string sPath = Navigator.CheckOut(sDocumentID, "", sTempPath, ref sError);
        Console.WriteLine("CheckOut: " + sPath + Show(sError));
        if (sPath != null)
            Console.WriteLine("  content: " + File.ReadAllText(sPath).Trim());

        sError = null;
        // Writes the version CheckIn reported to a path built from its id, so version 3 would go
        // to sTempPath/version3.
        sPath = Navigator.GetDocumentVersion(sDocumentID, "", sVersionID, Path.Combine(sTempPath, "version" + sVersionID), false, ref sError);
        Console.WriteLine("GetDocumentVersion " + sVersionID + ": " + sPath + Show(sError));
        if (sPath != null)
            Console.WriteLine("  content: " + File.ReadAllText(sPath).Trim());

        sError = null;
        bOk = Navigator.Remove(sDocumentID, "", ref sError);
        Console.WriteLine("Remove: " + bOk + Show(sError));

        sError = null;
        bOk = Navigator.Disconnect(ref sError);
        Console.WriteLine("Disconnect: " + bOk + Show(sError));
    }

    static string Show(string sError)
    {
        // Yields "" on success so each result stays on one line; otherwise the trimmed message
        // goes on its own indented line.
        return string.IsNullOrEmpty(sError) ? "" : "\n  error: " + sError.Trim();
    }
}
