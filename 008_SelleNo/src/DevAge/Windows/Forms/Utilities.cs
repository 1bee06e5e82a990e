using System.Windows.Forms;
using System.Drawing;

namespace DevAge.Windows.Forms
{
	public class Utilities
	{
		public Utilities()
		{
		}

		/// <summary>
		/// Transform a ContentAlignment from the Drawing namespace in a Horizontal alignment
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public static HorizontalAlignment ContentToHorizontalAlignment(Drawing.ContentAlignment a)
		{
			// Only left and right are tested, so every other alignment, including the centre ones,
			// maps to Center.
			if (Drawing.Utilities.IsLeft(a))
				return HorizontalAlignment.Left;
			if (Drawing.Utilities.IsRight(a))
				return HorizontalAlignment.Right;
			return HorizontalAlignment.Center;
		}
		/// <summary>
		/// Transform a ContentAlignment from the Drawing namespace in a System.Windows.Forms.TextFormatFlags
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public static TextFormatFlags ContentAligmentToTextFormatFlags(Drawing.ContentAlignment a)
		{
			// Default, Top and Left are all zero flags, so the top and left branches add nothing
			// and the result keeps them.
			TextFormatFlags result = TextFormatFlags.Default;

			if (Drawing.Utilities.IsBottom(a)) result |= TextFormatFlags.Bottom;
			else if (Drawing.Utilities.IsTop(a)) { }

			else result |= TextFormatFlags.VerticalCenter;

			if (Drawing.Utilities.IsLeft(a)) { }
			else if (Drawing.Utilities.IsRight(a)) result |= TextFormatFlags.Right;
			else result |= TextFormatFlags.HorizontalCenter;

			return result;
		}

	}
}
