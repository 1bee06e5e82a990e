// Stand-in for LINQtoCSV's CsvColumnAttribute: marks a property as a CSV column; the fields of a row
// go to the marked properties in FieldIndex order.
using System;

namespace LINQtoCSV
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CsvColumnAttribute : Attribute
    {
        public int FieldIndex { get; set; }
    }
}
