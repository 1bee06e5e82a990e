// Stand-in for LINQtoCSV's CsvContext: reads a CSV file into objects of T. Reading is deferred:
// nothing is opened until the result is enumerated, and each enumeration reads the file anew.
// Row errors are collected and thrown together as one AggregatedException after the last row.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace LINQtoCSV
{
    public class CsvContext
    {
        public IEnumerable<T> Read<T>(string fileName, CsvFileDescription fileDescription) where T : class, new()
        {
            List<PropertyInfo> columns = Columns(typeof(T));
            var errors = new List<Exception>();
            using (var reader = new RecordReader(new StreamReader(fileName), fileDescription.SeparatorChar))
            {
                while (true)
                {
                    int line = reader.Line;
                    List<string> fields = reader.Read();
                    if (fields == null) break;
                    // Blank line
                    if (fields.Count == 1 && fields[0] == null) continue;
                    if (fields.Count > columns.Count)
                    {
                        errors.Add(new Exception(String.Format("Line {0}: {1} fields, but only {2} columns are defined", line, fields.Count, columns.Count)));
                        continue;
                    }
                    T row = new T();
                    bool rowOk = true;
                    for (int i = 0; i < fields.Count; i++)
                    {
                        // An empty field leaves the property as the constructor set it.
                        if (fields[i] == null) continue;
                        try
                        {
                            Type type = columns[i].PropertyType;
                            columns[i].SetValue(row, type == typeof(string) ? fields[i] : Convert.ChangeType(fields[i], type, CultureInfo.CurrentCulture), null);
                        }
                        catch (Exception ex)
                        {
                            Exception cause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                            errors.Add(new Exception(String.Format("Line {0}, field {1} ({2}): \"{3}\": {4}", line, i + 1, columns[i].Name, fields[i], cause.Message), cause));
                            rowOk = false;
                        }
                    }
                    if (rowOk) yield return row;
                }
            }
            if (errors.Count > 0) throw new AggregatedException(fileName, errors);
        }

        /// <summary>
        /// The public properties marked with CsvColumnAttribute, in FieldIndex order.
        /// </summary>
        private static List<PropertyInfo> Columns(Type type)
        {
            return type.GetProperties().Where(property => Attribute.IsDefined(property, typeof(CsvColumnAttribute)))
                .OrderBy(property => ((CsvColumnAttribute)Attribute.GetCustomAttribute(property, typeof(CsvColumnAttribute))).FieldIndex).ToList();
        }

        /// <summary>
        /// Splits the file into records. A field in double quotes may hold the separator, line breaks
        /// and doubled quotes; an unquoted field is trimmed, and null when empty.
        /// </summary>
        private class RecordReader : IDisposable
        {
            private readonly TextReader reader;
            private readonly char separator;
            public int Line = 1;

            public RecordReader(TextReader reader, char separator)
            {
                this.reader = reader;
                this.separator = separator;
            }

            public List<string> Read()
            {
                if (reader.Peek() < 0) return null;
                var fields = new List<string>();
                var field = new StringBuilder();
                bool quoted = false, inQuotes = false;
                while (true)
                {
                    int c = reader.Read();
                    if (c == '\n') Line++;
                    if (inQuotes)
                    {
                        if (c < 0) inQuotes = false;
                        else if (c != '"') field.Append((char)c);
                        else if (reader.Peek() == '"') field.Append((char)reader.Read());
                        else inQuotes = false;
                        if (c >= 0) continue;
                    }
                    if (c < 0 || c == '\n' || c == separator)
                    {
                        string text = field.ToString();
                        if (!quoted) text = text.Trim();
                        fields.Add(quoted || text.Length > 0 ? text : null);
                        field.Clear();
                        quoted = false;
                        if (c != separator) return fields;
                    }
                    else if (c == '"' && !quoted && field.ToString().Trim().Length == 0)
                    {
                        field.Clear();
                        quoted = inQuotes = true;
                    }
                    else if (c != '\r') field.Append((char)c);
                }
            }

            public void Dispose()
            {
                reader.Dispose();
            }
        }
    }
}
