using System;

namespace SolroFen.Model
{
	public partial class Locale
	{
		/// <summary>
		/// The kernel's translation of sText into the current language; sText itself when it has none.
		/// </summary>
		public static String GetTranslation(String sText)
		{
			return SolroFen.Internal.Native.S_Locale.GetTranslation(sText);
		}
	} // class Locale
} // namespace SolroFen.Model
