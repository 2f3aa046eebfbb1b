/*
 * Draws a soft shadow for an owning control onto that control's parent container. The owner is
 * held in Parent. Once its own parent (the container) is known, the class listens to the
 * container's Paint, Resize and ControlRemoved events and to the owner's Resize event. Every
 * setting change marks the cached shadow bitmap stale and repaints the container. The next
 * container Paint rebuilds the bitmap and draws it at the owner's bounds, widened by the Shadow
 * padding.
 */
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Suite
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Description("ShadowDecoration")]
	public class ShadowDecoration
	{
		/// <summary>
		/// Cached full-size shadow image, rebuilt only when _Drawn is false or it is null.
		/// </summary>
		private Bitmap _Bitmap;

		/// <summary>
		/// False means the cached bitmap is stale: InvalidateShadow clears it, and Container_Paint
		/// sets it after a rebuild.
		/// </summary>
		private bool _Drawn;

		private Control _Parent;

		/// <summary>
		/// Set through SetOffset; a positive value with the shadow enabled makes the owner's
		/// BackColor transparent.
		/// </summary>
		private int offset;

		/// <summary>
		/// Owner's parent, on which the shadow is painted; it stays null until WaitForContainer
		/// finds one.
		/// </summary>
		private Control _Container;

		private bool _Enabled;

		private ShadowMode _Mode;

		private Color _Color;

		private int _Depth;

		private Padding _Shadow;

		private int _BorderRadius;

		/// <summary>
		/// 1 while the container handlers are attached: SetEvents attaches them when asked to
		/// enable at 0 and detaches them when asked to disable at 1.
		/// </summary>
		private int _EventsState;

		/// <summary>
		/// True once a WaitForContainer thread has started, so toggling Enabled before the owner
		/// has a parent starts no second one.
		/// </summary>
		private bool _Waiting;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Control Parent
		{
			get
			{
				return _Parent;
			}
			set
			{
				// Moving the VisibleChanged handler from the old owner to the new one keeps a
				// single subscription.
				if (_Parent != value)
				{
					if (_Parent != null)
					{
						_Parent.VisibleChanged -= Parent_VisibleChanged;
					}
					_Parent = value;
					if (_Parent != null)
					{
						_Parent.VisibleChanged += Parent_VisibleChanged;
					}
				}
			}
		}

		internal void SetOffset(int value)
		{
			offset = value;
			if (offset > 0 && Parent != null && _Enabled && Parent.BackColor != Color.Transparent)
			{
				Parent.BackColor = Color.Transparent;
			}
		}

		internal void PaintValue(PaintValueEventArgs e)
		{
			if (Enabled)
			{
				// Fills the preview swatch with the shadow colour, but only while the shadow is
				// enabled.
				e.Graphics.FillRectangle(new SolidBrush(_Color), e.Bounds);
			}
		}

		private CustomizableEdges _CustomizableEdges = new CustomizableEdges();

		public ShadowDecoration(IControl owner)
		{
			_Drawn = false;
			_Color = Color.Black;
			_Depth = 30;
			_Shadow = new Padding(5);
			_BorderRadius = 6;
			// The owner must also be a Control; it is repainted so the defaults above take effect.
			Parent = (Control)owner;
			Parent.Invalidate();
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Description("Style the control's border sides.")]
		public virtual CustomizableEdges CustomizableEdges
		{
			get
			{
				return _CustomizableEdges;
			}
			set
			{
				if (_CustomizableEdges != value)
				{
					_CustomizableEdges = value;
					InvalidateShadow();
				}
			}
		}

		[Browsable(true)]
		[NotifyParentProperty(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(false)]
		[Description("If true, the shadow decoration will be enabled")]
		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				if (_Enabled != value)
				{
					_Enabled = value;
					if (offset > 0 && Parent != null && _Enabled && Parent.BackColor != Color.Transparent)
					{
						Parent.BackColor = Color.Transparent;
					}
					// With a known container the handlers are rewired at once; otherwise a single
					// background thread polls until the owner gets a parent.
					if (_Container != null)
					{
						SetEvents(_Enabled);
					}
					else if (!_Waiting)
					{
						_Waiting = true;
						new Thread(WaitForContainer) { IsBackground = true }.Start();
					}
				}
				// Runs even when the value did not change, so setting Enabled always forces a
				// repaint.
				InvalidateShadow();
			}
		}

		[Browsable(true)]
		[NotifyParentProperty(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(ShadowMode.Custom)]
		[Description("The shadow decoration mode")]
		public ShadowMode Mode
		{
			get
			{
				return _Mode;
			}
			set
			{
				_Mode = value;
				InvalidateShadow();
			}
		}

		[Browsable(true)]
		[NotifyParentProperty(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(typeof(Color), "Black")]
		[Description("The shadow decoration color")]
		public Color Color
		{
			get
			{
				return _Color;
			}
			set
			{
				_Color = value;
				InvalidateShadow();
			}
		}

		[Browsable(true)]
		[NotifyParentProperty(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(30)]
		[Description("The shadow decoration depth")]
		public int Depth
		{
			get
			{
				return _Depth;
			}
			set
			{
				// Depth becomes the alpha of the shadow colour, so it is clamped to 0..255: 300
				// becomes 255 and -5 becomes 0.
				_Depth = ((value > 255) ? 255 : ((value < 0) ? 0 : value));
				InvalidateShadow();
			}
		}

		[Browsable(true)]
		[NotifyParentProperty(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(typeof(Padding), "5, 5, 5, 5")]
		[Description("The shadow decoration shadow")]
		public Padding Shadow
		{
			get
			{
				return _Shadow;
			}
			set
			{
				_Shadow = value;
				InvalidateShadow();
			}
		}

		[Browsable(true)]
		[NotifyParentProperty(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DefaultValue(6)]
		[Description("The shadow decoration border radius")]
		public int BorderRadius
		{
			get
			{
				return _BorderRadius;
			}
			set
			{
				// Negative values become 0; painting also raises any value below 2 to 2.
				_BorderRadius = ((value < 0) ? 0 : value);
				InvalidateShadow();
			}
		}

		private void SetEvents(bool enable)
		{
			// Nothing is wired in design mode or before the container is known.
			if (CanInvalidate())
			{
				if (enable)
				{
					Parent.Resize += Parent_Resize;
				}
				else
				{
					Parent.Resize -= Parent_Resize;
				}
				if (enable && _EventsState == 0)
				{
					_Container.ControlRemoved += Container_ControlRemoved;
					_Container.Paint += Container_Paint;
					_Container.Resize += Container_Resize;
					_EventsState = 1;
				}
				else if (!enable && _EventsState == 1)
				{
					_Container.ControlRemoved -= Container_ControlRemoved;
					_Container.Paint -= Container_Paint;
					_Container.Resize -= Container_Resize;
					_EventsState = 0;
				}
			}
		}

		private void WaitForContainer()
		{
			// Checks every 100 ms, pumping messages, until the owner has been added to a parent.
			while (Parent.Parent == null)
			{
				Thread.Sleep(100);
				Application.DoEvents();
			}
			_Container = Parent.Parent;
			SetEvents(_Enabled);
			InvalidateShadow();
		}

		private bool CanInvalidate()
		{
			// True only at run time once a container exists.
			if (!((IControl)Parent).IsDesignMode)
			{
				return _Container != null;
			}
			return false;
		}

		private void InvalidateShadow()
		{
			_Drawn = false;
			if (CanInvalidate())
			{
				_Container.Invalidate();
			}
		}

		public override string ToString()
		{
			return string.Empty;
		}

		private Rectangle GetShadowRectangle()
		{
			// Example: an owner at (20,30) sized 100x40 with Shadow 5 on every side gives
			// (15,25,110,50).
			return new Rectangle(checked(Parent.Location.X - Shadow.Left), checked(Parent.Location.Y - Shadow.Top), checked(Parent.Width + (Shadow.Left + Shadow.Right)), checked(Parent.Height + (Shadow.Top + Shadow.Bottom)));
		}

		private int GetRadius()
		{
			Padding shadow = Shadow;
			// Returns the largest padding side: Left 3, Right 7, Top 5 and Bottom 2 give 7.
			int horizontal = (shadow.Left < shadow.Right) ? shadow.Right : shadow.Left;
			int vertical = (shadow.Top >= shadow.Bottom) ? shadow.Top : shadow.Bottom;
			return (horizontal >= vertical) ? horizontal : vertical;
		}

		private void Parent_VisibleChanged(object sender, EventArgs e)
		{
			if (Enabled)
			{
				// While enabled, the owner's visibility decides whether the handlers are attached.
				SetEvents(Parent.Visible);
			}
			InvalidateShadow();
		}

		private void Parent_Resize(object sender, EventArgs e)
		{
			InvalidateShadow();
		}

		private void Container_ControlRemoved(object sender, ControlEventArgs e)
		{
			// Only the owner's removal detaches the handlers; other children leaving the container
			// are ignored.
			if (e.Control == Parent)
			{
				SetEvents(false);
				InvalidateShadow();
			}
		}

		private void Container_Resize(object sender, EventArgs e)
		{
			// Repaints without clearing _Drawn, because the shadow's size depends only on the
			// owner and the padding.
			_Container.Invalidate();
		}

		private void Container_Paint(object sender, PaintEventArgs e)
		{
			// Any exception while painting is swallowed and leaves the shadow undrawn. For
			// example, a rectangle narrower than 2 gives a zero-width bitmap.
			try
			{
				if (!Parent.Visible)
				{
					return;
				}
				if (!_Drawn || _Bitmap == null)
				{
					Rectangle rectangle = GetShadowRectangle();
					// The shape is drawn at half size, and later stretched to full size, which
					// blurs its edges.
					Bitmap bitmap = new Bitmap(rectangle.Width / 2, rectangle.Height / 2);
					Graphics graphics = Graphics.FromImage(bitmap);
					if (_Mode == ShadowMode.Custom)
					{
						graphics.SmoothingMode = SmoothingMode.AntiAlias;
						// Custom mode fills a rounded rectangle, using CustomizableEdges for the
						// corner choice; any other mode fills an ellipse instead.
						using (SolidBrush brush = new SolidBrush(Color.FromArgb(Depth, Color)))
						using (GraphicsPath path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(new RectangleF(0f, 0f, rectangle.Width / 2, rectangle.Height / 2)), (BorderRadius < 2) ? 2 : BorderRadius, CustomizableEdges))
						{
							graphics.FillPath(brush, path);
						}
					}
					else
					{
						GraphicsPath graphicsPath = new GraphicsPath();
						graphicsPath.AddEllipse(0, 0, rectangle.Width / 2 - 1, rectangle.Height / 2 - 1);
						graphics.SmoothingMode = SmoothingMode.AntiAlias;
						using (SolidBrush brush = new SolidBrush(Color.FromArgb(Depth, Color)))
						{
							graphics.FillPath(brush, graphicsPath);
						}
						graphicsPath.Dispose();
					}
					graphics.Dispose();
					_Bitmap?.Dispose();
					_Bitmap = new Bitmap(rectangle.Width, rectangle.Height);
					Graphics shadowGraphics = Graphics.FromImage(_Bitmap);
					shadowGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
					int radius = GetRadius();
					// The half-size image is drawn steps+1 times, each copy inset by i pixels on
					// every side. The overlapping translucent copies build up darker towards the
					// middle. Padding 5 gives 6 copies, and the cap of 10 allows at most 11.
					int steps = (radius < 10) ? radius : 10;
					for (int i = 0; i <= steps; i = checked(i + 1))
					{
						shadowGraphics.DrawImage(bitmap, new Rectangle(i, i, checked(rectangle.Width - i * 2), checked(rectangle.Height - i * 2)));
					}
					bitmap.Dispose();
					shadowGraphics.Dispose();
					_Drawn = true;
				}
				e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				Rectangle bounds = GetShadowRectangle();
				// Drawn in container coordinates, the image extends past the owner by the Shadow
				// padding on each side and sits behind it.
				e.Graphics.DrawImage(_Bitmap, bounds.X, bounds.Y);
			}
			catch
			{
			}
		}
	}
}
