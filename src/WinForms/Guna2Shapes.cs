/*
 * Draws one of five shapes into an off-screen bitmap the size of the control, then flips and
 * rotates that bitmap and stretches it over the client area. Every property setter stores its
 * value, raising some values to a minimum, and calls Invalidate, so a change shows on the next
 * paint. OnPaint picks a drawing method by Shape, and each method draws through Graphics extension
 * methods inside ShapeRect. When UseTransparentBackground is set, background painting first copies
 * the visible sibling controls behind this one that overlap it, so the shape appears over them.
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
    [Designer(typeof(Guna.UI2.Designer.ShapesDesigner))]
    public class Guna2Shapes : Control
    {
        /// <summary>
        /// Fields without initialisers start at their enum's zero value (Solid, Flat, Horizontal),
        /// which matches their DefaultValue attributes.
        /// </summary>
        private DashStyle borderStyle;
        private float rotate;
        private FlipOrientation flip;
        private CustomizableEdges roundedEdges;
        private Orientation lineOrientation;
        private LineCap lineStartCap;
        private LineCap lineEndCap;
        private DashStyle lineStyle;
        private bool useTransparentBackground;
        /// <summary>
        /// These initial values mirror the DefaultValue attributes below, so the designer does not
        /// serialise untouched properties.
        /// </summary>
        private Color fillColor = Color.FromArgb(170, 170, 251);
        private Color borderColor = Color.FromArgb(93, 93, 166);
        private int borderThickness = 2;
        private int lineThickness = 5;
        private int roundedRadius = 20;
        private int zoom = 80;
        private int polygonSides = 5;
        private int polygonSkip = 1;
        private ShapeType shape = ShapeType.Polygon;

        public Guna2Shapes()
        {
            // The control never takes focus.
            SetStyle(ControlStyles.Selectable, false);
            // ResizeRedraw is needed because each shape bitmap is sized to the current control,
            // and SupportsTransparentBackColor lets the background painter set BackColor to
            // Color.Transparent without an exception.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            roundedEdges = new CustomizableEdges();
            // The RoundedEdges setter restores this same link whenever a non-null object is
            // assigned.
            roundedEdges.Owner = this;
            Size = new Size(200, 200);
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "170, 170, 251"), Description("The BackColor that will fill the control.")]
        public virtual Color FillColor { get { return fillColor; } set { fillColor = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(DashStyle.Solid), Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public virtual DashStyle BorderStyle { get { return borderStyle; } set { borderStyle = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "93, 93, 166"), Description("The control's border color.")]
        public virtual Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(2), Description("The border thickness. The higher the value, the thicker the border.")]
        public virtual int BorderThickness { get { return borderThickness; } set { borderThickness = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(5)]
        public virtual int LineThickness { get { return lineThickness; } set { lineThickness = value < 1 ? 1 : value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(0)]
        public virtual float Rotate { get { return rotate; } set { if (value != rotate) { rotate = value > 360 || value < 0 ? 0 : value; Invalidate(); } } }

        [Browsable(true)]
        [DefaultValue(0)]
        public virtual FlipOrientation Flip { get { return flip; } set { if (flip != value) { flip = value; Invalidate(); } } }

        [Browsable(true)]
        [DefaultValue(20)]
        public virtual int RoundedRadius { get { return roundedRadius; } set { roundedRadius = value < 2 ? 2 : value; Invalidate(); } }
        /// <summary>
        /// Percentage of the control's size used by ShapeRect. Values below 1 become 1.
        /// </summary>
        public int Zoom { get { return zoom; } set { zoom = value < 1 ? 1 : value; Invalidate(); } }

        [Browsable(true)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual CustomizableEdges RoundedEdges
        {
            get { return roundedEdges; }
            set
            {
                // Compares references, so reassigning the same object does not repaint. A null
                // value is stored without setting an owner.
                if (roundedEdges != value)
                {
                    roundedEdges = value;
                    if (roundedEdges != null)
                        roundedEdges.Owner = this;
                    Invalidate();
                }
            }
        }

        [DefaultValue(Orientation.Horizontal)]
        public Orientation LineOrientation { get { return lineOrientation; } set { lineOrientation = value;  Invalidate(); } }

        [DefaultValue(5)]
        public int PolygonSides { get { return polygonSides; } set { polygonSides = value < 2 ? 2 : value; Invalidate(); } }
        public int PolygonSkip { get { return polygonSkip; } set { polygonSkip = value < 1 ? 1 : value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(LineCap.Flat)]
        public virtual LineCap LineStartCap { get { return lineStartCap; } set { lineStartCap = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(LineCap.Flat)]
        public virtual LineCap LineEndCap { get { return lineEndCap; } set { lineEndCap = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        public virtual DashStyle LineStyle { get { return lineStyle; } set { lineStyle = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground { get { return useTransparentBackground; } set { useTransparentBackground = value; Invalidate(); } }

        [DefaultValue(ShapeType.Polygon)]
        public ShapeType Shape { get { return shape; } set { shape = value; Invalidate(); } }

        /// <summary>
        /// Centres a rectangle scaled by Zoom percent, using integer division. For 200x200 at Zoom
        /// 80 the size is 160 and the offset is 100 - 80 = 20, giving (20, 20, 160, 160). A Zoom
        /// above 100 gives negative offsets, and the parts outside the bitmap are cut off.
        /// </summary>
        private Rectangle ShapeRect =>
            new Rectangle(Width/2 - Width * Zoom / 100 / 2, Height/2 - Height * Zoom / 100 / 2, Width * Zoom / 100, Height * Zoom / 100);

        /// <summary>
        /// Each shape method disposes its Graphics before returning, and the caller owns and
        /// disposes the returned bitmap.
        /// </summary>
        private Bitmap RectangleShape()
        {
            var bmp = new Bitmap(Width, Height);
            var g = Graphics.FromImage(bmp);
            g.DrawRectangle(FillColor, BorderColor, BorderThickness, BorderStyle, ShapeRect);
            g.Dispose();

            return bmp;
        }
        private Bitmap Line()
        {
            var bmp = new Bitmap(Width, Height);
            var g = Graphics.FromImage(bmp);
            // A line uses FillColor as its pen colour and has no border.
            g.DrawLine(FillColor, LineThickness, LineStyle, LineOrientation, LineStartCap, LineEndCap, ShapeRect);
            g.Dispose();

            return bmp;
        }
        private Bitmap Ellipse()
        {
            var bmp = new Bitmap(Width, Height);
            var g = Graphics.FromImage(bmp);
            g.DrawEllipse(FillColor, BorderColor, BorderThickness, BorderStyle, ShapeRect);
            g.Dispose();

            return bmp;
        }
        private Bitmap RoundedRectangle()
        {
            var bmp = new Bitmap(Width, Height);
            var g = Graphics.FromImage(bmp);
            // RoundedEdges selects which corners take RoundedRadius.
            g.DrawRoundedRectangle(FillColor, BorderColor, BorderThickness, BorderStyle, RoundedRadius, RoundedEdges, ShapeRect);
            g.Dispose();

            return bmp;
        }
        private Bitmap Polygon()
        {
            var bmp = new Bitmap(Width, Height);
            var g = Graphics.FromImage(bmp);
            g.DrawPolygon(FillColor, BorderColor, BorderThickness, BorderStyle, PolygonSides, PolygonSkip, ShapeRect);
            g.Dispose();

            return bmp;
        }

        /// <summary>
        /// Does nothing unless UseTransparentBackground is set.
        /// </summary>
        private void DrawTransparentBackground(Graphics g)
        {
            if (UseTransparentBackground)
            {
                if (Parent != null)
                {
                    int index = Parent.Controls.GetChildIndex(this);
                    // In the Controls collection, siblings after this control's index lie behind
                    // it. Walking from the last index down to index + 1 paints the back-most
                    // sibling first, so nearer siblings cover farther ones.
                    for (int i = Parent.Controls.Count - 1; i >= index + 1; i--)
                    {
                        Control control = Parent.Controls[i];
                        if (control.Visible)
                        {
                            Rectangle controlBounds = control.Bounds;
                            // Both rectangles are in the parent's coordinates.
                            if (controlBounds.IntersectsWith(Bounds))
                            {
                                // Passing g gives the copy the resolution of the target surface.
                                using (Bitmap controlBackground = new Bitmap(control.Width, control.Height, g))
                                {
                                    control.DrawToBitmap(controlBackground, control.ClientRectangle);
                                    // g's origin is this control's top-left corner, so the sibling
                                    // is shifted by its offset from it. A sibling at Left 50 under
                                    // a control at Left 80 lands at x = -30.
                                    g.TranslateTransform(control.Left - Left, control.Top - Top);
                                    g.DrawImageUnscaled(controlBackground, Point.Empty);
                                }
                                // Undoes the shift so the next sibling starts from the same
                                // origin. It sits inside the intersection check, so it runs only
                                // when a shift was applied.
                                g.TranslateTransform(Left - control.Left, Top - control.Top);
                            }
                        }
                    }
                }
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.GammaCorrected;
                // Makes the base background pass paint the parent's background. The comparison
                // avoids assigning BackColor on every paint.
                if (BackColor != Color.Transparent)
                    BackColor = Color.Transparent;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base pass fills the background first, so the copied siblings are drawn over it
            // and not hidden by it.
            base.OnPaintBackground(e);
            DrawTransparentBackground(e.Graphics);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = null;
            switch (Shape)
            {
                case ShapeType.Ellipse: bitmap = Ellipse(); break;
                case ShapeType.Polygon: bitmap = Polygon(); break;
                case ShapeType.Rectangle: bitmap = RectangleShape(); break;
                case ShapeType.Line: bitmap = Line(); break;
                // Covers RoundedRectangle and any other ShapeType value.
                default: bitmap = RoundedRectangle(); break;
            }
            // Drawing into ClientRectangle scales the flipped and rotated image to fill the client
            // area.
            using (Image turned = GraphicsHelper.FlipRotateImage(bitmap, Flip, Rotate))
                e.Graphics.DrawImage(turned, ClientRectangle);
            bitmap.Dispose();
            // Raises the Paint event after the shape, so user handlers draw on top of it.
            base.OnPaint(e);
        }
    }
}
