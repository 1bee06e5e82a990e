using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using DevAge.ComponentModel.Validator;

namespace DevAge.Windows.Forms
{
	/// <summary>
	/// A text box that can have a validator attached and format the text
	/// </summary>
	public class DevAgeTextBox : TextBox
	{
		private bool mFormatValue = false;
		[DefaultValue(false)]
		public bool FormatValue
		{
			get {return mFormatValue;}
			set {mFormatValue = value;}
		}

		private IValidator mValidator = null;
		[DefaultValue((string)null)]
		public IValidator Validator
		{
			get
			{
				return mValidator;
			}
			set
			{
				// The reference check keeps the same validator from being subscribed twice and
				// skips reapplying rules when nothing changed.
				if (!ReferenceEquals(mValidator, value))
				{
					//remove the events from the previous validator if there is one
					if (mValidator != null)
						mValidator.Changed-= mValidator_Changed;

					mValidator = value;
					if (mValidator != null)
						mValidator.Changed+= mValidator_Changed;

					// This runs after the event swap, so the rules always follow the current
					// validator, including none.
					ApplyValidatorRules();
				}
			}
		}

		/// <summary>
		/// Rules are reapplied each time the attached validator raises Changed.
		/// </summary>
		private void mValidator_Changed(object sender, EventArgs e)
		{
			ApplyValidatorRules();
		}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			base.OnValidating(e);

			object convertedValue;
			if (!IsValidValue(out convertedValue))
			{
				// Cancelling keeps focus in the box while the text cannot be converted, and
				// formatting is skipped.
				e.Cancel = true;
				return;
			}

			// Text is rewritten from the converted value only when FormatValue is set and a
			// validator is present.
			if (FormatValue && Validator != null)
			{
				if (Validator.IsStringConversionSupported())
					Text = Validator.ValueToString(convertedValue);
				else
					Text = Validator.ValueToDisplayString(convertedValue);
			}
		}

		/// <summary>
		/// Allows derivate classes to use the Validator to apply some rules to the control
		/// (Max/Min value for example)
		/// </summary>
		protected virtual void ApplyValidatorRules()
		{
		}

		/// <summary>
		/// Check the validity of the current value of the TextBox using the validator and the text content
		/// </summary>
		/// <param name="convertedValue">The converted value to use</param>
		/// <returns>True if the current value is valid</returns>
		public bool IsValidValue(out object convertedValue)
		{
			if (Validator != null)
			{
				if (Validator.IsValidObject(Text, out convertedValue))
					return true;

				return false;
			}
			else
			{
				// Without a validator any text is valid and the raw string is the value.
				convertedValue = Text;
				return true;
			}
		}

		/// <summary>
		/// Get /Set the value using the Validator if there is one, else the value is set/get to/from the Text
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			// Invalid text throws ArgumentOutOfRangeException instead of returning a value.
			get
			{
				object convertedValue;
				if (IsValidValue(out convertedValue))
					return convertedValue;
				else
					throw new ArgumentOutOfRangeException("Text");
			}
			set
			{
				if (Validator != null)
				{
					if (Validator.IsStringConversionSupported())
						Text = Validator.ValueToString(value);
					else
						Text = Validator.ValueToDisplayString(value);
				}
				else
				{
					// Null clears the text.
					Text = value == null ? "" : value.ToString();
				}
			}
		}
	}
}
