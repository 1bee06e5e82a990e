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
    /// Converts between a number type and text, parsing with NumberStyles and writing with Format.
    /// </summary>
    public class NumberTypeConverter : TypeConverter
    {
        private readonly Type _baseType;

        public NumberTypeConverter(Type baseType)
        {
            _baseType = baseType;
            Format = "G";
            NumberStyles = NumberStyles.Number;
        }

        public string Format { get; set; }

        public NumberStyles NumberStyles { get; set; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            decimal number = decimal.Parse(text, NumberStyles, culture ?? CultureInfo.CurrentCulture);
            return Convert.ChangeType(number, _baseType, culture ?? CultureInfo.CurrentCulture);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IFormattable)
                return ((IFormattable)value).ToString(Format, culture ?? CultureInfo.CurrentCulture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

namespace DevAge.Patterns
{
    /// <summary>
    /// A piece of work run by Start through OnWork.
    /// </summary>
    public abstract class ActivityBase
    {
        public void Start()
        {
            OnWork();
        }

        protected abstract void OnWork();
    }

    /// <summary>
    /// Work split into a begin part and an end part that runs when the begun work completes.
    /// </summary>
    public abstract class AsyncActivityBase : ActivityBase
    {
        public AsyncActivityBase()
        {
        }

        protected override void OnWork()
        {
            OnBeginWork(OnEndWork);
        }

        protected virtual void OnBeginWork(AsyncCallback callback)
        {
        }

        protected virtual void OnEndWork(IAsyncResult asyncResult)
        {
        }
    }
}
