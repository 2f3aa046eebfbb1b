/*
 * Extends the standard text box to draw a hint string over its empty client area. The hint is
 * painted after each native paint message, and the text and colour setters invalidate the control
 * so it is redrawn.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Internal
{
	[ToolboxItem(false)]
	public class PlaceholderTextBox : TextBox
	{
		private const int WM_PAINT = 0x000F;

		private string placeholderText = "";

		private Color placeholderTextColor = SystemColors.GrayText;

		public string PlaceholderText
		{
			get
			{
				return placeholderText;
			}
			set
			{
				if (placeholderText != value)
				{
					placeholderText = value;
					Invalidate();
				}
			}
		}

		public bool CanShowPlaceholder
		{
			get
			{
				// Without a parent nothing is drawn, which also keeps UpdatePlaceholder from
				// reading Parent while it is null.
				if (Parent == null)
				{
					return false;
				}
				if (!string.IsNullOrEmpty(base.Text))
				{
					return false;
				}
				return !string.IsNullOrEmpty(placeholderText);
			}
		}

		[DefaultValue(typeof(Color), "GrayText")]
		public Color PlaceholderTextColor
		{
			get
			{
				return placeholderTextColor;
			}
			set
			{
				if (placeholderTextColor != value)
				{
					placeholderTextColor = value;
					Invalidate();
				}
			}
		}

		public PlaceholderTextBox()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (CanShowPlaceholder)
			{
				Invalidate();
			}
			base.OnTextChanged(e);
		}

		protected override void WndProc(ref Message m)
		{
			// Base painting runs first so the hint lands on top of the native output instead of
			// being erased by it.
			base.WndProc(ref m);
			if (m.Msg == WM_PAINT)
			{
				UpdatePlaceholder();
			}
		}

		public void UpdatePlaceholder()
		{
			if (!CanShowPlaceholder)
			{
				return;
			}
			TextFormatFlags flags = TextFormatFlags.Default;
			HorizontalAlignment alignment = TextAlign;
			// Direction is read from the parent, not from this box's own RightToLeft setting;
			// there, Left alignment is drawn at the right edge.
			if (Parent.RightToLeft == RightToLeft.Yes)
			{
				if (alignment == HorizontalAlignment.Left)
				{
					alignment = HorizontalAlignment.Right;
				}
				else if (alignment == HorizontalAlignment.Right)
				{
					alignment = HorizontalAlignment.Left;
				}
			}
			if (alignment == HorizontalAlignment.Left)
			{
				flags = TextFormatFlags.Default;
			}
			else if (alignment == HorizontalAlignment.Center)
			{
				flags = TextFormatFlags.HorizontalCenter;
			}
			else if (alignment == HorizontalAlignment.Right)
			{
				flags = TextFormatFlags.Right;
			}
			using (Graphics graphics = CreateGraphics())
			{
				// Fills the whole client rectangle with BackColor behind the hint and uses the
				// box's own Font.
				TextRenderer.DrawText(graphics, placeholderText, Font, ClientRectangle, placeholderTextColor, BackColor, flags);
			}
		}
	}
}
