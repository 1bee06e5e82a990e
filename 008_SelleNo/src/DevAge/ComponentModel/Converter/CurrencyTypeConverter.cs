using System;

namespace DevAge.ComponentModel.Converter
{
	/// <summary>
	/// Specialized type converter that parse the number as currency.
	/// </summary>
	public class CurrencyTypeConverter : NumberTypeConverter
	{
		public CurrencyTypeConverter(Type p_BaseType)
			: base(p_BaseType)
		{
			Format = "C";
			NumberStyles = System.Globalization.NumberStyles.Currency;
		}

		/// <summary>
		/// Keeps the currency parsing styles but replaces the default "C" display format.
		/// </summary>
		public CurrencyTypeConverter(Type p_BaseType, string p_Format)
			:this(p_BaseType)
		{
			Format = p_Format;
		}
	}
}
