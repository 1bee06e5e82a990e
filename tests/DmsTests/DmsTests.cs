/*
 * Drives the static Navigator facade. One test checks in a file through the file-system adapter
 * into a temporary store, finds it by a metadata search and checks it out again with the same
 * content. The other tests map data-type and search-operator enums to names and back, and check
 * that unknown DMS codes, and a known code whose plug-in is absent, fail to load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DMSAdapter;
using Xunit;

namespace DmsTests
{
    // Navigator keeps its adapters in static lists, so every test here goes through the same state.
    public class DmsTests
    {
        /// <summary>
        /// The sample document is found in the Data folder beside the test assembly, so it does not
        /// depend on the current directory.
        /// </summary>
        private static readonly string s_sDocument =
            Path.Combine(Path.GetDirectoryName(typeof(DmsTests).Assembly.Location), "Data", "Lieferschein-4711-22.txt");

        [Fact]
        public void CheckInSearchAndCheckOutThroughLoadedFileAdapter()
        {
            // The work folder has a unique name and is deleted in the finally block, even when an
            // assertion fails.
            string sWork = Path.Combine(Path.GetTempPath(), "DmsTests-" + Guid.NewGuid().ToString("N"));
            string sStore = Path.Combine(sWork, "store");
            Directory.CreateDirectory(sStore);
            try
            {
                string sError = null;
                // Init returns a positive id on success. Otherwise sError holds the message, which
                // the assertion reports.
                int iId = Navigator.Init((int)Navigator.DMSTYPE.eFileSystem, sStore, "anna", "", "", new t_MetaDataWithMapping[0], ref sError);
                Assert.True(iId > 0, sError);

                // Only the folder flag is set, so the document folder below can be created.
                Navigator.SetDmsFlags(false, false, true, false, false, ref sError);
                t_MetaDataWithMapping[] aMeta = new t_MetaDataWithMapping[]
                {
                    new t_MetaDataWithMapping() { m_sPitAttribute = "OrderNo", m_sDMSfield = "Order Number", m_objValue = "4711-22", m_sDataType = "string" }
                };
                string sDocumentID = null, sVersionID = null;
                // CheckIn fills the document and version ids by ref and files the document under
                // the folder named by the last argument. A first check-in is expected to give
                // version "1".
                Assert.True(Navigator.CheckIn(aMeta, s_sDocument, "", ref sDocumentID, ref sVersionID, ref sError, "Lieferscheine"), sError);
                Assert.Equal("1", sVersionID);

                // "Contains" with "22" is expected to match the stored value "4711-22" of the same
                // DMS field.
                t_SearchDataWithMapping[] aSearch = new t_SearchDataWithMapping[]
                {
                    new t_SearchDataWithMapping() { m_MetaDataWithMapping = new t_MetaDataWithMapping() { m_sDMSfield = "Order Number", m_objValue = "22" },
                        m_sOperator = "Contains" }
                };
                List<string> listIds = null;
                Assert.True(Navigator.SearchDocumentByMetadata(aSearch, "", ref listIds, ref sError), sError);
                // The search must return exactly one id, the one CheckIn gave.
                Assert.Equal(new List<string>() { sDocumentID }, listIds);

                // CheckOut returns the path of the copy it writes under the out folder, or null on
                // failure with sError set.
                string sPath = Navigator.CheckOut(sDocumentID, "", Path.Combine(sWork, "out"), ref sError);
                Assert.True(sPath != null, sError);
                Assert.Equal(File.ReadAllText(s_sDocument), File.ReadAllText(sPath));
            }
            finally
            {
                Directory.Delete(sWork, true);
            }
        }

        [Fact]
        public void DataTypeNamesMapBothWaysIgnoringCase()
        {
            Navigator.DATATYPE[] aTypes = new[] { Navigator.DATATYPE.eInt32, Navigator.DATATYPE.eFloat80, Navigator.DATATYPE.eString,
                Navigator.DATATYPE.eTime, Navigator.DATATYPE.eDate, Navigator.DATATYPE.eEntityId };
            // The method group maps each enum to its name. eFloat80 maps to "float", and eEntityId
            // keeps the capitals of "EntityId".
            Assert.Equal(new[] { "int32", "float", "string", "time", "date", "EntityId" }, aTypes.Select(Navigator.GetDataTypeAsString));
            // Upper-casing every name and parsing it back gives the original enum, so GetDataType
            // ignores case.
            Assert.Equal(aTypes, aTypes.Select(e => Navigator.GetDataType(Navigator.GetDataTypeAsString(e).ToUpperInvariant())).ToArray());
            // An unknown name and null both give eError, and eError has no name.
            Assert.Equal(Navigator.DATATYPE.eError, Navigator.GetDataType("double"));
            Assert.Equal(Navigator.DATATYPE.eError, Navigator.GetDataType(null));
            Assert.Null(Navigator.GetDataTypeAsString(Navigator.DATATYPE.eError));
        }

        [Fact]
        public void SearchOperatorNamesMapBothWaysIgnoringCase()
        {
            Navigator.SEARCHOPERATOR[] aOperators = new[] { Navigator.SEARCHOPERATOR.eEquals, Navigator.SEARCHOPERATOR.eContains,
                Navigator.SEARCHOPERATOR.eStartsWith, Navigator.SEARCHOPERATOR.eEndsWith, Navigator.SEARCHOPERATOR.eGreater,
                Navigator.SEARCHOPERATOR.eLess, Navigator.SEARCHOPERATOR.eIsNull };
            Assert.Equal(new[] { "Equals", "Contains", "StartsWith", "EndsWith", "Greater", "Less", "IsNull" },
                aOperators.Select(Navigator.GetSearchOperatorAsString));
            // Operator names are parsed back in lower case, so GetSearchOperator also ignores
            // case.
            Assert.Equal(aOperators, aOperators.Select(e => Navigator.GetSearchOperator(Navigator.GetSearchOperatorAsString(e).ToLowerInvariant())).ToArray());
            Assert.Equal(Navigator.SEARCHOPERATOR.eError, Navigator.GetSearchOperator("Like"));
            Assert.Null(Navigator.GetSearchOperatorAsString(Navigator.SEARCHOPERATOR.eError));
        }

        [Fact]
        public void UnknownDmsCodeOrMissingPluginFailsToLoad()
        {
            // Out of range, inside the range without a plug-in name, and a known code whose DLL is absent;
            // forced, since Navigator reuses an adapter another test left loaded for any code.
            foreach (int iCode in new[] { 999, 150, (int)Navigator.DMSTYPE.eSharepoint2010 })
            {
                string sError = null;
                // The third argument forces a fresh load. Codes 999 and 150 are expected to give
                // one message marker, and the known code whose DLL is absent another.
                Assert.False(Navigator.LoadAdapter(iCode, ref sError, true));
                Assert.Contains(iCode == 999 || iCode == 150 ? "«i53.1.86»" : "«i53.1.189»", sError);
            }
        }
    }
}
