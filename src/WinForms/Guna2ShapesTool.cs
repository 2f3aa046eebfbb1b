/*
 * Draws a configurable shape onto another control by hooking that control's Paint event and
 * rendering the shape afresh on every paint. Each paint creates a bitmap of Size and draws the
 * chosen shape into it through ShapesPath. The bitmap is then flipped and rotated and drawn at
 * Location on the host's surface. Every setter calls RefreshTarget, which only invalidates the
 * host, so a change shows on the next paint and nothing is cached between paints. TargetControl
 * owns the event subscription and hands the host on to RoundedEdges, and Dispose detaches by
 * clearing TargetControl.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
	public class Guna2ShapesTool : Component
	{
		private IContainer components;

		private Color fillColor = Color.FromArgb(170, 170, 251);

		private Color borderColor = Color.FromArgb(93, 93, 166);

		private int borderThickness = 2;

		private int lineThickness = 5;

		private float rotate = 0f;

		private Control targetControl;

		private int roundedRadius = 20;

		private int polygonSides = 5;

		private int polygonSkip = 1;

		private Size size = new Size(200, 200);

		private FlipOrientation flip;

		private DashStyle borderStyle = DashStyle.Solid;

		private CustomizableEdges roundedEdges;

		private Orientation lineOrientation = Orientation.Horizontal;

		private LineCap lineStartCap = LineCap.Flat;

		private LineCap lineEndCap = LineCap.Flat;

		private Point location = new Point(0, 0);

		private DashStyle lineStyle = DashStyle.Solid;

		private ShapeType shape = ShapeType.Polygon;

		/// <summary>
		/// Starts at the origin because shapes are drawn in the bitmap's own coordinates, while
		/// TargetBounds has the same size offset by location for placement on the host.
		/// </summary>
		private Rectangle DrawBounds => new Rectangle(0, 0, ImageWidth, ImageHeight);

		private Rectangle TargetBounds => new Rectangle(location.X, location.Y, ImageWidth, ImageHeight);

		private int ImageHeight => size.Height;

		private int ImageWidth => size.Width;

		[Browsable(true)]
		[DefaultValue(typeof(Color), "170, 170, 251")]
		[Description("The BackColor that will fill the control.")]
		public virtual Color FillColor
		{
			get
			{
				return fillColor;
			}
			set
			{
				fillColor = value;
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(DashStyle.Solid)]
		[Description("The css-like style of the border. You can customize the border to meet your design needs.")]
		public virtual DashStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				borderStyle = value;
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(typeof(Color), "93, 93, 166")]
		[Description("The control's border color.")]
		public virtual Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(2)]
		[Description("The border thickness. The higher the value, the thicker the border.")]
		public virtual int BorderThickness
		{
			get
			{
				return borderThickness;
			}
			set
			{
				borderThickness = value;
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(5)]
		public virtual int LineThickness
		{
			get
			{
				return lineThickness;
			}
			set
			{
				// Clamped to at least 1, so 0 or -3 is stored as 1.
				lineThickness = ((value < 1) ? 1 : value);
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(0)]
		public virtual float Rotate
		{
			get
			{
				return rotate;
			}
			set
			{
				// Assigning the current value returns without invalidating. Values outside 0 to
				// 360 reset to 0 rather than wrapping, so 370 and -10 both become 0, while 360 is
				// kept.
				if (value != rotate)
				{
					if (value > 360f || value < 0f)
					{
						rotate = 0f;
					}
					else
					{
						rotate = value;
					}
					RefreshTarget();
				}
			}
		}

		[Browsable(true)]
		[DefaultValue(0)]
		public virtual FlipOrientation Flip
		{
			get
			{
				return flip;
			}
			set
			{
				if (flip != value)
				{
					flip = value;
					RefreshTarget();
				}
			}
		}

		[Browsable(true)]
		[DefaultValue(20)]
		public virtual int RoundedRadius
		{
			get
			{
				return roundedRadius;
			}
			set
			{
				// Values below 2 are stored as 2.
				roundedRadius = ((value < 2) ? 2 : value);
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public virtual CustomizableEdges RoundedEdges
		{
			get
			{
				return roundedEdges;
			}
			set
			{
				// A new edges object is pointed at the current host so both refer to the same
				// control. Null is accepted and skips that step.
				if (roundedEdges != value)
				{
					roundedEdges = value;
					if (roundedEdges != null)
					{
						roundedEdges.Owner = TargetControl;
					}
					RefreshTarget();
				}
			}
		}

		[DefaultValue(Orientation.Horizontal)]
		public Orientation LineOrientation
		{
			get
			{
				return lineOrientation;
			}
			set
			{
				lineOrientation = value;
				RefreshTarget();
			}
		}

		[DefaultValue(5)]
		public int PolygonSides
		{
			get
			{
				return polygonSides;
			}
			set
			{
				// At least 2 sides, so 1 or 0 is stored as 2.
				polygonSides = ((value < 2) ? 2 : value);
				RefreshTarget();
			}
		}

		public int PolygonSkip
		{
			get
			{
				return polygonSkip;
			}
			set
			{
				// At least 1, so 0 is stored as 1.
				polygonSkip = ((value < 1) ? 1 : value);
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(LineCap.Flat)]
		public virtual LineCap LineStartCap
		{
			get
			{
				return lineStartCap;
			}
			set
			{
				lineStartCap = value;
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(LineCap.Flat)]
		public virtual LineCap LineEndCap
		{
			get
			{
				return lineEndCap;
			}
			set
			{
				lineEndCap = value;
				RefreshTarget();
			}
		}

		public Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
				RefreshTarget();
			}
		}

		public Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
				RefreshTarget();
			}
		}

		[Browsable(true)]
		[DefaultValue(DashStyle.Solid)]
		public virtual DashStyle LineStyle
		{
			get
			{
				return lineStyle;
			}
			set
			{
				lineStyle = value;
				RefreshTarget();
			}
		}

		[DefaultValue(ShapeType.Polygon)]
		public ShapeType Shape
		{
			get
			{
				return shape;
			}
			set
			{
				shape = value;
				RefreshTarget();
			}
		}

		public Control TargetControl
		{
			get
			{
				return targetControl;
			}
			set
			{
				// Reassigning the same control does nothing, which keeps OnTargetPaint from being
				// subscribed twice and drawing the shape twice per paint.
				if (targetControl != value)
				{
					try
					{
						if (targetControl != null)
						{
							// The old host is unhooked and then invalidated, so its next paint no
							// longer contains the shape.
							targetControl.Paint -= OnTargetPaint;
							TargetControl.Invalidate();
						}
						targetControl = value;
						if (targetControl != null)
						{
							targetControl.Paint += OnTargetPaint;
						}
						// Keeps RoundedEdges tied to whichever control is now the host, including
						// null.
						if (roundedEdges != null)
						{
							roundedEdges.Owner = targetControl;
						}
						RefreshTarget();
					}
					catch
					{
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
				// Goes through the setter, which unhooks Paint and repaints the old host so it
				// stops calling into this component.
				TargetControl = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		public Guna2ShapesTool()
		{
			roundedEdges = new CustomizableEdges();
			InitializeComponent();
		}

		public Guna2ShapesTool(IContainer container)
		{
			// Registering with the container lets the container dispose this component along with
			// its other members.
			container.Add(this);
			roundedEdges = new CustomizableEdges();
			InitializeComponent();
		}

		private void RefreshTarget()
		{
			targetControl?.Invalidate();
		}

		private Bitmap CreateRectangleImage()
		{
			// Each Create method allocates a bitmap of Size, draws into DrawBounds, disposes the
			// Graphics and returns the bitmap for the caller to dispose. A zero width or height
			// makes the Bitmap constructor throw, and that exception is raised during the host's
			// paint.
			Bitmap bitmap = new Bitmap(ImageWidth, ImageHeight);
			Graphics graphics = Graphics.FromImage(bitmap);
			ShapesPath.DrawRectangle(graphics, fillColor, borderColor, borderThickness, borderStyle, DrawBounds);
			graphics.Dispose();
			return bitmap;
		}

		private Bitmap CreateLineImage()
		{
			Bitmap bitmap = new Bitmap(ImageWidth, ImageHeight);
			Graphics graphics = Graphics.FromImage(bitmap);
			// The line is drawn in fillColor with the line thickness, style, orientation and caps,
			// and the border settings play no part.
			ShapesPath.DrawLine(graphics, fillColor, lineThickness, lineStyle, lineOrientation, lineStartCap, lineEndCap, DrawBounds);
			graphics.Dispose();
			return bitmap;
		}

		private Bitmap CreateEllipseImage()
		{
			Bitmap bitmap = new Bitmap(ImageWidth, ImageHeight);
			Graphics graphics = Graphics.FromImage(bitmap);
			ShapesPath.DrawEllipse(graphics, fillColor, borderColor, borderThickness, borderStyle, DrawBounds);
			graphics.Dispose();
			return bitmap;
		}

		private Bitmap CreateRoundedRectangleImage()
		{
			Bitmap bitmap = new Bitmap(ImageWidth, ImageHeight);
			Graphics graphics = Graphics.FromImage(bitmap);
			// This is the only shape that uses roundedRadius and roundedEdges.
			ShapesPath.DrawRoundedRectangle(graphics, fillColor, borderColor, borderThickness, borderStyle, roundedRadius, roundedEdges, DrawBounds);
			graphics.Dispose();
			return bitmap;
		}

		private Bitmap CreatePolygonImage()
		{
			Bitmap bitmap = new Bitmap(ImageWidth, ImageHeight);
			Graphics graphics = Graphics.FromImage(bitmap);
			// Sides and skip come from the clamped fields, so at least 2 sides and a skip of at
			// least 1 reach ShapesPath.
			ShapesPath.DrawPolygon(graphics, fillColor, borderColor, borderThickness, borderStyle, polygonSides, polygonSkip, DrawBounds);
			graphics.Dispose();
			return bitmap;
		}

		private void OnTargetPaint(object sender, PaintEventArgs e)
		{
			// Paint can only arrive through a subscribed host, but the field is checked because
			// the handler reads shared state.
			if (targetControl != null)
			{
				Bitmap bitmap = null;
				// Any value not listed, including the rounded rectangle, falls to the default
				// branch.
				switch (Shape)
				{
				case ShapeType.Ellipse:
					bitmap = CreateEllipseImage();
					break;
				case ShapeType.Polygon:
					bitmap = CreatePolygonImage();
					break;
				case ShapeType.Rectangle:
					bitmap = CreateRectangleImage();
					break;
				case ShapeType.Line:
					bitmap = CreateLineImage();
					break;
				default:
					bitmap = CreateRoundedRectangleImage();
					break;
				}
				// Drawing into TargetBounds scales the flipped and rotated image to exactly Size
				// at Location. For example, Size 200x200 at Location (10, 20) fills the host area
				// from (10, 20) to (210, 220).
				using (Image turned = GraphicsHelper.FlipRotateImage(bitmap, Flip, Rotate))
					e.Graphics.DrawImage(turned, TargetBounds);
				// The source bitmap is disposed after every paint, because a new one is created on
				// each call.
				bitmap.Dispose();
			}
		}
	}
}
