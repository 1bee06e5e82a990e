using System;

namespace SolroFen.Internal.Frontend.Interfaces
{
	/// <summary>
	/// A control on a designed form.
	/// </summary>
	public interface IControlDescriptor
	{
		/// <summary>
		/// The kind of control to create: the native control type code, passed through unnamed
		/// (no code names one of its values).
		/// </summary>
		enum Type
		{
		}
	}

	/// <summary>
	/// A property page of a designed form.
	/// </summary>
	public interface IPropertyPageDescriptor
	{
	}
}
