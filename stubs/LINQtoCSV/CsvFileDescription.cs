// Stand-in for LINQtoCSV's CsvFileDescription: how a CSV file is laid out. Only files without a
// header line whose columns are the properties marked with CsvColumnAttribute are read (the
// converter's layout), so the last two settings are taken as given.
namespace LINQtoCSV
{
    public class CsvFileDescription
    {
        public char SeparatorChar { get; set; }
        public bool FirstLineHasColumnNames { get; set; }
        public bool EnforceCsvColumnAttribute { get; set; }
    }
}
