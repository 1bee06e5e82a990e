// Stand-in for DevAge's validator, converter and activity bases (DevAge.ComponentModel.Validator,
// DevAge.ComponentModel.Converter, DevAge.Patterns) that the vendored DevAgeTextBox,
// CurrencyTypeConverter, Activity and AsynchronousActivity build on.
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevAge.ComponentModel.Validator
{
    public interface IValidator
    {
        event EventHandler Changed;

        bool IsStringConversionSupported();

        string ValueToString(object value);

        string ValueToDisplayString(object value);

        bool IsValidObject(object value, out object convertedValue);
    }
}

namespace DevAge.ComponentModel.Converter
{
    /// <summary>
    /// Number type converter with its parse styles and display format; only the vendored
    /// CurrencyTypeConverter builds on it and nothing converts through it.
    /// </summary>
    public class NumberTypeConverter : TypeConverter
    {
        public NumberTypeConverter(Type baseType)
        {
            Format = "G";
            NumberStyles = NumberStyles.Number;
        }

        public string Format { get; set; }

        public NumberStyles NumberStyles { get; set; }
    }
}

namespace DevAge.Patterns
{
    /// <summary>
    /// A piece of work done in OnWork; the vendored Activity and AsynchronousActivity build on these
    /// and nothing starts them.
    /// </summary>
    public abstract class ActivityBase
    {
        protected virtual void OnWork()
        {
        }
    }

    /// <summary>
    /// Work split into a begin part and an end part.
    /// </summary>
    public abstract class AsyncActivityBase : ActivityBase
    {
        public AsyncActivityBase()
        {
        }

        protected virtual void OnBeginWork(AsyncCallback callback)
        {
        }

        protected virtual void OnEndWork(IAsyncResult asyncResult)
        {
        }
    }
}
