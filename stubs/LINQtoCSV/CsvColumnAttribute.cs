// Stand-in for LINQtoCSV's CsvColumnAttribute: marks a property or field as a CSV column; without a
// header line the fields of a row go to the marked members in FieldIndex order.
using System;

namespace LINQtoCSV
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class CsvColumnAttribute : Attribute
    {
        public int FieldIndex { get; set; }

        public CsvColumnAttribute()
        {
            FieldIndex = Int32.MaxValue;
        }
    }
}
