using System;
using System.Drawing;
using System.ComponentModel;

namespace DevAge.Drawing.VisualElements
{
	/// <summary>
	/// Fill the related rectangle with a Image.
	/// </summary>
	[Serializable]
	public class Image : VisualElementBase, IImage
	{
		#region Constructors

		public Image()
		{
		}

		public Image(System.Drawing.Image value)
		{
			Value = value;
		}

		/// <summary>
		/// DeepCloning Constructor.
		/// </summary>
		/// <param name="other"></param>
		public Image(Image other)
			:base(other)
		{
			// Clones the bitmap so the copy holds its own image, and disposing either one leaves
			// the other usable.
			if (other.Value != null)
				Value = (System.Drawing.Image)other.Value.Clone();
			else
				Value = null;

			//other members
			Enabled = other.Enabled;
		}

		#endregion

		#region Properties

		private System.Drawing.Image mValue;
		/// <summary>
		/// The image
		/// </summary>
		[DefaultValue(null)]
		public System.Drawing.Image Value
		{
			get{return mValue;}
			set{mValue = value;}
		}

		private bool mEnabled = true;
		/// <summary>
		/// If false, draw the original image transformed in disabled mode.
		/// </summary>
		public bool Enabled
		{
			get{return mEnabled;}
			set{mEnabled = value;}
		}
		


		#endregion

		protected override void OnDraw(GraphicsCache graphics, RectangleF area)
		{
			if (Value != null)
			{
				// The enabled branch draws at the area rounded to whole pixels; the disabled
				// branch draws at the unrounded area.
				if (Enabled)
				{
					#region Enabled
					//draw it
                    graphics.Graphics.DrawImage(Value, System.Drawing.Rectangle.Round(area));
                    #endregion
				}
				else
				{
					#region Disable
                    // A greyed copy is built on every draw and disposed straight after, so nothing
                    // is cached between paints.
                    using (System.Drawing.Image disabled = DevAge.Drawing.Utilities.CreateDisabledImage(Value, System.Drawing.Color.White))
					{
						graphics.Graphics.DrawImage(disabled, area);
					}
					#endregion
				}
			}
		}

		protected override System.Drawing.SizeF OnMeasureContent(MeasureHelper measure, System.Drawing.SizeF maxSize)
		{
			// Returns the image's natural size and ignores maxSize; with no image the element
			// measures as zero.
			if (Value != null)
				return Value.Size;
			else
				return new SizeF(0,0);
		}
		#region ICloneable Members

		/// <summary>
		/// Creates a deep clone
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			//NOTE to Inheritance clone implementors: Change the type of the object returned in base Clone method in any derived classes.
			return new Image(this);
		}
		#endregion

	}
}
