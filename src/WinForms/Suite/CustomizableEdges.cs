/*
 * Holds four per-corner flags, all true by default, that GraphicsHelper.CreateRoundedPath reads to
 * choose which corners of an outline are rounded. A change to any flag asks the owning control to
 * repaint.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Suite
{
	[Description("You can choose which edges will be included when styling the border radius")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CustomizableEdges
	{
		/// <summary>
		/// If Owner is null, changing a corner updates the flag but repaints nothing.
		/// </summary>
		internal Control Owner;

		private bool topLeft = true;

		private bool topRight = true;

		private bool bottomLeft = true;

		private bool bottomRight = true;

		[DefaultValue(true)]
		public bool TopLeft
		{
			get
			{
				return topLeft;
			}
			set
			{
				// Assigning the current value again is ignored, so no repaint is requested.
				if (topLeft != value)
				{
					topLeft = value;
					InvalidateOwner();
				}
			}
		}

		[DefaultValue(true)]
		public bool TopRight
		{
			get
			{
				return topRight;
			}
			set
			{
				if (topRight != value)
				{
					topRight = value;
					InvalidateOwner();
				}
			}
		}

		[DefaultValue(true)]
		public bool BottomLeft
		{
			get
			{
				return bottomLeft;
			}
			set
			{
				if (bottomLeft != value)
				{
					bottomLeft = value;
					InvalidateOwner();
				}
			}
		}

		[DefaultValue(true)]
		public bool BottomRight
		{
			get
			{
				return bottomRight;
			}
			set
			{
				if (bottomRight != value)
				{
					bottomRight = value;
					InvalidateOwner();
				}
			}
		}

		private void InvalidateOwner()
		{
			Owner?.Invalidate();
		}

		public override string ToString()
		{
			return string.Empty;
		}
	}
}
