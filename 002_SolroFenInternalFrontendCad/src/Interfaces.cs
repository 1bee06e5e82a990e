using System;

namespace SolroFen.Internal.Frontend.Interfaces
{
	/// <summary>
	/// A control on a designed form.
	/// </summary>
	public interface IControlDescriptor
	{
		/// <summary>
		/// The kind of control to create. The values mirror the native control type codes; a code
		/// with no member passes through as an unnamed value.
		/// </summary>
		enum Type
		{
			eUnknown	= 0,
			eLabel		= 1,
			eEdit		= 2,
			eCheckBox	= 3,
			eComboBox	= 4,
			eReference	= 5,
			eGroup		= 6,
			eButton		= 7,
		}
	}

	/// <summary>
	/// A property page of a designed form.
	/// </summary>
	public interface IPropertyPageDescriptor
	{
	}
}
