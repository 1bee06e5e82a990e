/*
 * Formats text after translating its pattern: Format looks the pattern up with GetTranslation,
 * then fills the placeholders with String.Format.
 */
using System;
using System.ServiceModel;

namespace SolroFen.Model
{
	public partial class Locale
	{
		private Locale()
		{
						
		}

                public static String Format(String sFormat, params String[] args)
                {
			sFormat = Locale.GetTranslation(sFormat);
			return String.Format(sFormat, args);
		}
	} // class Locale
} // namespace SolroFen.Model
