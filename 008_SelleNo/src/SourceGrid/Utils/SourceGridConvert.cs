using System;
using System.ComponentModel;

namespace SourceGrid.Utils
{
	/// <summary>
	/// Return class for object convertion
	/// </summary>
	public static class SourceGridConvert
	{
		/// <summary>
		/// Convert object from one type object to another, returning the converted object.
		/// This method work also with conversion from string and types not supported by the standard Convert.ChangedType method
		/// like enum and nullable types.
		/// If the conversion is not supported a exception is thrown.
		/// </summary>
		/// <param name="value">Object convert to convert, if null return null</param>
		/// <returns>Return a converted object</returns>
		/// <exception cref="FormatException">Value not valid, or not a valid format string</exception>
		/// <exception cref="OverflowException">Value, cannot be converted because it's outside the range of the new type. For example the int16 0x8500 to an int32</exception>
		/// <exception cref="InvalidCastException">If is not posible to convert the specified object to the specified type</exception>
		public static T To<T>(object value)
		{
			// Only a FormatException turns into default(T); overflow and invalid cast errors still
			// reach the caller.
			try
			{
				object ret = To(value, typeof(T));

				// A null result, such as an empty string converted to a nullable type, becomes
				// default(T), e.g. 0 for int.
				if (ret == null)
					return default(T);
				else
					return (T)ret;
			}
			catch (FormatException)
			{
				return default(T);
			}
		}

		/// <summary>
		/// Convert object from one type object to another, returning the converted object.
		/// This method work also with conversion from string and types not supported by the standard Convert.ChangedType method
		/// like enum and nullable types.
		/// If the conversion is not supported a exception is thrown.
		/// </summary>
		/// <param name="value">Object to convert, if null return null</param>
		/// <param name="type">Object type</param>
		/// <returns>Return a converted object</returns>
		/// <exception cref="FormatException">Value not valid, or not a valid format string</exception>
		/// <exception cref="OverflowException">Value, cannot be converted because it's outside the range of the new type. For example the int16 0x8500 to an int32</exception>
		/// <exception cref="InvalidCastException">If is not posible to convert the specified object to the specified type</exception>
		public static object To(object value, Type type)
		{
			if (value == null)
				return null;

			// An exact type match is returned as is; subtypes still go through the converters.
			if (value.GetType() == type)
				return value;

			if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
			{
				// An empty string means "no value" for a nullable target; any other value is
				// converted to the underlying type.
				if (value is string && (string)value == string.Empty)
					return null;

				NullableConverter nullableConverter = new NullableConverter(type);
				type = nullableConverter.UnderlyingType;
			}

			//eg if is an enum defined and the input value is one of the enum values
			if (type.IsEnum && Enum.IsDefined(type, value))
				return Enum.Parse(type, value.ToString(), false);

			// The target type's converter is tried first, then the source type's converter, and
			// Convert.ChangeType comes last.
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			if (converter.CanConvertFrom(value.GetType()))
				return converter.ConvertFrom(value);

			converter = TypeDescriptor.GetConverter(value.GetType());
			if (converter.CanConvertTo(type))
				return converter.ConvertTo(value, type);

			// Use default icnversion
			return Convert.ChangeType(value, type);
		}

	}
}
