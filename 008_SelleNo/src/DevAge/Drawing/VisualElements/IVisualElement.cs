using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace DevAge.Drawing.VisualElements
{
	/// <summary>
	/// Base interface to describe a visual element.
	/// Note that the Bounds can be set only if CanSetBounds is true.
	/// </summary>
	public interface IVisualElement : ICloneable
	{
		void Draw(Graphics graphics, RectangleF clipRectangle);

		//Bounds can be accessed from the dispaly then normalized at drawing time
		RectangleF Bounds{get; set;}

		//Indicate if the element can have its Bounds set directly.
		//false = the element bounds is fixed and computed at runtime (for example, text position in the middle of a rectangle element)
		//true = the element bounds is dynamic and the bounds can be set directly (for example an ImageElement)
		bool CanSetBounds{get;}

		//Get the screen bounds of the element (Get the location of after taking into account the reference value of the ScaleXY)
		RectangleF GetScreenBounds(SizeF referenceValue, RectangleF sourceRectangle);

		//Indicate if the element can be size dynamically (for example a ImageElement with the bound taken but the image content is scaled)
		bool IsSizeDynamic{get;}
	}

	/// <summary>
	/// A simple list of visual elements
	/// </summary>
	[Serializable]
	public class VisualElementList : List<IVisualElement>, ICloneable
	{
		#region ICloneable Membres

		/// <summary>
		/// Each entry is replaced by the result of its own Clone, not the same reference, so how
		/// deep the copy goes depends on each element.
		/// </summary>
		public object Clone()
		{
			// ICloneable returns object, so callers must cast back to VisualElementList.
			VisualElementList cloned = new VisualElementList();
			// A null entry in the list makes this throw NullReferenceException.
			foreach (IVisualElement v in this)
				cloned.Add((IVisualElement)v.Clone());

			return cloned;
		}

		#endregion
	}
}
