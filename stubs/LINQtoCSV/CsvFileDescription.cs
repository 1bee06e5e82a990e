// Stand-in for LINQtoCSV's CsvFileDescription: how a CSV file is laid out.
namespace LINQtoCSV
{
    public class CsvFileDescription
    {
        public char SeparatorChar { get; set; }
        /// <summary>When true, the first line names the columns and fields go to the members of those names.</summary>
        public bool FirstLineHasColumnNames { get; set; }
        /// <summary>When true, only members marked with CsvColumnAttribute are columns; else every public property and field.</summary>
        public bool EnforceCsvColumnAttribute { get; set; }

        public CsvFileDescription()
        {
            SeparatorChar = ',';
            FirstLineHasColumnNames = true;
            EnforceCsvColumnAttribute = false;
        }
    }
}
