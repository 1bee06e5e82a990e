/*
 * Draws a combo-box style drop-down arrow button with the Windows Forms ControlPaint helpers, at a
 * fixed 16 by 16 size. OnDraw maps the inherited ButtonStyle to a ButtonState for
 * ControlPaint.DrawComboButton. It then adds a black border for the default style or a focus
 * rectangle for the focus style. Clone copies the button through the copy constructor.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevAge.Drawing.VisualElements
{
	/// <summary>
	/// Summary description for DevAge.Drawing.VisualElements.DropDownButton.
	/// </summary>
	[Serializable]
	public class DropDownButton : DropDownButtonBase
	{
		#region Contructors/Destructors
		public DropDownButton():base()
		{
		}


		public DropDownButton(DropDownButton other):base(other)
		{
		}
		#endregion 

		#region ICloneable Members
		public override object Clone()
		{
			return new DropDownButton(this);
		}
		#endregion


		#region Overriden Render
		protected override void OnDraw(GraphicsCache graphics, RectangleF area)
		{
			

			ButtonState style;
			// Hot has no ButtonState of its own here, so it draws like Normal. NormalDefault and
			// Focus also fall through to Normal before their extra drawing below.
			if (base.Style == ButtonStyle.Disabled)
				style = ButtonState.Inactive;
			else if (base.Style == ButtonStyle.Pressed)
				style = ButtonState.Pushed;
			else if (base.Style == ButtonStyle.Hot)
				style = ButtonState.Normal;
			else 
				style = ButtonState.Normal;


			ControlPaint.DrawComboButton(graphics.Graphics, Rectangle.Round(area), style);

			// If I have the default style I need to draw the rectangle
			if (Style == ButtonStyle.NormalDefault)
			{
				graphics.Graphics.DrawRectangle(Pens.Black, Rectangle.Round(area));
			}

			if (Style == ButtonStyle.Focus)
			{
				using (new MeasureHelper(graphics))
				{
					ControlPaint.DrawFocusRectangle(graphics.Graphics, Rectangle.Round(area));
				}
			}
		}

		/// <summary>
		/// Obttiene la dimensione della visual Element.
		/// </summary>
		/// <see cref="DevAge.Drawing.VisualElements.VisualElement.OnMeasureContent"/>
		protected override SizeF OnMeasureContent(MeasureHelper measure, System.Drawing.SizeF maxSize)
		{
			return new SizeF(16, 16);
		}
		#endregion


	}
}
