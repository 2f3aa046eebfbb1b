/*
 * Draws a filled, bordered box with a caption strip for grouping child controls, doing all drawing
 * itself in OnPaintBackground and OnPaint. Each appearance property stores its value and calls
 * Invalidate, so a change shows on the next paint. Painting runs in a fixed order: the background
 * pass can first copy overlapping siblings that sit behind this control, then OnPaint fills the
 * shape, draws the main border, the custom border and finally the caption text. BorderRadius is
 * shared by the fill, the border and the shadow, and AutoRoundedCorners together with OnResize
 * recompute it from the size through UpdateAutoRoundedCorners.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;


namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Container whose look is held entirely in the private fields below; apart from
    /// ShadowDecoration and an unchanged CustomizableEdges, every setter ends with Invalidate.
    /// </summary>
    [ToolboxItem(true)]
    [Description("Represents a Windows control that displays a frame around a group of controls with an optional caption.")]
    public class Guna2GroupBox : ContainerControl, IControl
    {
        /// <summary>
        /// Sets defaults by writing the backing fields directly, so
        /// ShadowDecoration.BorderRadius is never reached before the shadow object is created a
        /// few lines later.
        /// </summary>
        public Guna2GroupBox()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer route all drawing through
            // the overridden paint methods into a buffer; SupportsTransparentBackColor is what
            // lets DrawTransparentBackground set BackColor to Transparent without an exception.
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable
                | ControlStyles.UserMouse
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = Helpers.GraphicsHelper.UseDoubleBuffering;
            Size = new Size(300, 200);
            Font = new Font("Segoe UI", 9f);
            ForeColor = Color.FromArgb(125, 137, 149);

            _FillColor = Color.White;
            _BorderColor = Color.FromArgb(213, 218, 223);
            _BorderThickness = 1;
            _CustomBorderColor = Color.FromArgb(213, 218, 223);
            // The default top custom border is 40 pixels, the same height OnPaint gives the
            // caption band, so by default the caption sits on a 40-pixel coloured strip.
            _CustomBorderThickness = new Padding(0, 40, 0, 0);
            _BorderRadius = 0;
            _TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            _TextAlign = HorizontalAlignment.Left;
            _ShadowDecoration = new ShadowDecoration(this);
            _CustomizableEdges = new CustomizableEdges();
            // The edges object is given this control as its owner, just as ShadowDecoration
            // receives this in its constructor.
            _CustomizableEdges.Owner = this;
        }

        /// <summary>
        /// Radius saved while AutoRoundedCorners is off, so it can be put back once automatic
        /// rounding is turned off again.
        /// </summary>
        private int _LastBorderRadius;

        private bool _AutoRoundedCorners;
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the border on the control is rounded off automatically.")]
        public virtual bool AutoRoundedCorners
        {
            get { return _AutoRoundedCorners; }
            // The radius is saved only while automatic rounding is off, so setting true twice
            // keeps the manual radius from before the first call rather than the computed one.
            set
            {
                if (!_AutoRoundedCorners)
                    _LastBorderRadius = BorderRadius;
                _AutoRoundedCorners = value;
                if (_AutoRoundedCorners)
                    UpdateAutoRoundedCorners();
                else
                    BorderRadius = _LastBorderRadius;
            }
        }

        /// <summary>
        /// Sets BorderRadius to half the shorter side minus one; for the default 300 by 200 size
        /// that is 200 / 2 - 1 = 99. A 1-pixel-high control gives -1, which the BorderRadius setter
        /// clamps to 0. When Width equals Height the Width branch is taken.
        /// </summary>
        private void UpdateAutoRoundedCorners()
        {
            if (_AutoRoundedCorners)
            {
                if (Width > Height)
                    BorderRadius = (Height / 2) - 1;
                else
                    BorderRadius = (Width / 2) - 1;
            }
        }
        /// <summary>
        /// True while the component is being created by a designer host, judged from the license
        /// usage mode rather than the Site.
        /// </summary>
        public virtual bool IsDesignMode => (LicenseManager.UsageMode == LicenseUsageMode.Designtime);

        private ShadowDecoration _ShadowDecoration;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            get { return _ShadowDecoration; }
            set
            {
                // Assigning the same instance returns early; unlike CustomizableEdges, a new
                // shadow does not trigger a repaint.
                if (_ShadowDecoration == value) return;
                _ShadowDecoration = value;
                if (_ShadowDecoration != null) _ShadowDecoration.Parent = this;
            }
        }

        private CustomizableEdges _CustomizableEdges;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("Style the control's border sides.")]
        public virtual CustomizableEdges CustomizableEdges
        {
            get { return _CustomizableEdges; }
            set
            {
                if (_CustomizableEdges == value) return;
                _CustomizableEdges = value;
                if (_CustomizableEdges != null) _CustomizableEdges.Owner = this;
                Invalidate();
            }
        }

        private Color _FillColor;
        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        [Description("The BackColor that will fill the control.")]
        public virtual Color FillColor
        {
            get { return _FillColor; }
            set
            {
                _FillColor = value;
                Invalidate();
            }
        }

        private Color _BorderColor;
        [Browsable(true)]
        [DefaultValue(typeof(Color), "213, 218, 223")]
        [Description("The control's border color.")]
        public virtual Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                Invalidate();
            }
        }

        private int _BorderThickness;
        [Browsable(true)]
        [DefaultValue(1)]
        [Description("The border thickness. The higher the value, the thicker the border.")]
        public virtual int BorderThickness
        {
            get { return _BorderThickness; }
            set
            {
                _BorderThickness = value;
                Invalidate();
            }
        }

        private Color _CustomBorderColor;
        [Browsable(true)]
        [DefaultValue(typeof(Color), "213, 218, 223")]
        [Description("Additional border color.")]
        public virtual Color CustomBorderColor
        {
            get { return _CustomBorderColor; }
            set
            {
                _CustomBorderColor = value;
                Invalidate();
            }
        }

        private Padding _CustomBorderThickness;
        [Browsable(true)]
        [DefaultValue(typeof(Padding), "0, 40, 0, 0")]
        [Description("The thickness of the border. The higher the value, the thicker the border.")]
        public virtual Padding CustomBorderThickness
        {
            get { return _CustomBorderThickness; }
            set
            {
                _CustomBorderThickness = value;
                Invalidate();
            }
        }

        private int _BorderRadius;
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The curve angle of the control on all angles.")]
        public virtual int BorderRadius
        {
            get { return _BorderRadius; }
            set
            {
                // Negative radii are clamped to 0, and the clamped value is forwarded to the
                // shadow so its outline matches the box.
                _BorderRadius = (value < 0) ? 0 : value;
                ShadowDecoration.BorderRadius =
                    _BorderRadius;
                Invalidate();
            }
        }

        private TextRenderingHint _TextRenderingHint;
        [Browsable(true)]
        [DefaultValue(TextRenderingHint.ClearTypeGridFit)]
        [Description("This property allows you to change how text is printed onto the control.")]
        public virtual TextRenderingHint TextRenderingHint
        {
            get { return _TextRenderingHint; }
            set
            {
                _TextRenderingHint = value;
                Invalidate();
            }
        }

        private HorizontalAlignment _TextAlign;
        [Browsable(true)]
        [DefaultValue(HorizontalAlignment.Left)]
        [Description("The control's text alignment.")]
        public virtual HorizontalAlignment TextAlign
        {
            get { return _TextAlign; }
            set
            {
                _TextAlign = value;
                Invalidate();
            }
        }

        private DashStyle _BorderStyle;
        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public DashStyle BorderStyle
        {
            get { return _BorderStyle; }
            set
            {
                _BorderStyle = value;
                Invalidate();
            }
        }

        private TextTransform _textTransform;
        [Browsable(true)]
        [DefaultValue(TextTransform.None)]
        [Description("The control's text-transform property allows you to change the appearance of the text.")]
        public virtual TextTransform TextTransform
        {
            get { return _textTransform; }
            set
            {
                _textTransform = value;
                Invalidate();
            }
        }

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                Invalidate();
            }
        }

        private Point _TextOffset;
        [Browsable(true)]
        [DefaultValue(typeof(Point), "0, 0")]
        [Description("The control's text position.")]
        public virtual Point TextOffset
        {
            get { return _TextOffset; }
            set
            {
                _TextOffset = value;
                Invalidate();
            }
        }

        private bool _UseTransparentBackground;
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get { return _UseTransparentBackground; }
            set
            {
                _UseTransparentBackground = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Fakes see-through drawing by painting, behind this control, every visible sibling that
        /// overlaps it and lies further back in the parent's z-order. With no parent only the
        /// quality settings are applied, and with the option off nothing happens at all.
        /// </summary>
        private void DrawTransparentBackground(Graphics g)
        {
            if (_UseTransparentBackground)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.GammaCorrected;
                if (Parent != null)
                {
                    // A Transparent BackColor makes the base background pass paint the parent's
                    // background, so the sibling images below land on top of it.
                    if (BackColor != Color.Transparent)
                        BackColor = Color.Transparent;

                    // In a WinForms Controls collection index 0 is frontmost, so indices above
                    // this control's are behind it; looping from the last index down to index + 1
                    // paints back to front, and nearer siblings cover farther ones.
                    int index = Parent.Controls.GetChildIndex(this);
                    for (int i = Parent.Controls.Count - 1; i >= index + 1; i--)
                    {
                        Control sibling = Parent.Controls[i];
                        Rectangle siblingBounds = sibling.Bounds;
                        if (siblingBounds.IntersectsWith(Bounds) && sibling.Visible)
                        {
                            // Draw the overlapping sibling as background
                            var siblingImage = new Bitmap(sibling.Width, sibling.Height, g);
                            // The sibling renders itself into a bitmap of its own size, which is
                            // then drawn at the sibling's position relative to this control.
                            sibling.DrawToBitmap(siblingImage, sibling.ClientRectangle);
                            g.TranslateTransform(sibling.Left - Left, sibling.Top - Top);
                            g.DrawImageUnscaled(siblingImage, Point.Empty);
                            // Undoes the previous translation exactly, so the next sibling and the
                            // later OnPaint drawing start from an untranslated origin.
                            g.TranslateTransform(Left - sibling.Left, Top - sibling.Top);
                            siblingImage.Dispose();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The base pass runs first, so the sibling copies are drawn over the parent background,
        /// not under it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            DrawTransparentBackground(e.Graphics);
        }
        /// <summary>
        /// UpdateAutoRoundedCorners runs after the base resize, so automatic rounding follows the new
        /// Width and Height; setting BorderRadius there invalidates once more.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.Invalidate();
            base.OnResize(e);
            UpdateAutoRoundedCorners();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            var graphics = e.Graphics;

            // With a positive radius the fill and border follow a rounded path that honours
            // CustomizableEdges; otherwise plain rectangles over the full client area are used.
            if (BorderRadius > 0)
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // The helper receives BorderRadius * 2, while DrawRoundedBorder below receives
                // BorderRadius itself.
                GraphicsPath path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(ClientRectangle), BorderRadius * 2, CustomizableEdges);
                using (var brush = new SolidBrush(FillColor))
                    graphics.FillPath(brush, path);
                path.Dispose();
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                // With no background image and zero thickness the border is drawn Solid whatever
                // BorderStyle is set to; in every other case BorderStyle is used.
                if (BackgroundImage == null && BorderThickness == 0)
                    using (var brush = new SolidBrush(BorderColor))
                        GraphicsHelper.DrawRoundedBorder(graphics, brush, ClientRectangle, BorderRadius, BorderThickness, DashStyle.Solid, CustomizableEdges);
                else
                    using (var brush = new SolidBrush(BorderColor))
                        GraphicsHelper.DrawRoundedBorder(graphics, brush, ClientRectangle, BorderRadius, BorderThickness, BorderStyle, CustomizableEdges);
            }
            else
            {
                using (var brush = new SolidBrush(FillColor))
                    graphics.FillRectangle(brush, ClientRectangle);
                using (var brush = new SolidBrush(BorderColor))
                    GraphicsHelper.DrawBorder(graphics, brush,
                        ClientRectangle, BorderThickness, BorderStyle);
            }

            // Drawn after the main border on every paint, so the custom bands cover the fill and
            // border where they overlap.
            GraphicsHelper.DrawCustomBorder(graphics, CustomBorderColor, ClientRectangle, CustomBorderThickness, BorderRadius, CustomizableEdges);

            graphics.TextRenderingHint = TextRenderingHint;

            // The caption band spans the control's full width and is 40 pixels high, starting at
            // TextOffset.
            Rectangle headingRect = new Rectangle(TextOffset.X, TextOffset.Y,
                Width, 40);
            // Right alignment starts the band at -10 plus the X offset, so with a 300-pixel width
            // and zero offset it runs from -10 to 290 and the text ends 10 pixels inside the right
            // edge; Left moves it 10 pixels right of the offset; Center keeps the offset alone.
            if (TextAlign == HorizontalAlignment.Right)
            {
                headingRect.X = -10;
                headingRect.X += TextOffset.X;
            }
            else if (TextAlign == HorizontalAlignment.Left)
            {
                headingRect.X += 10;
            }

            // NoWrap keeps the caption on one line, and centred line alignment places it
            // vertically in the middle of the 40-pixel band.
            StringFormat format = new StringFormat
            {
                FormatFlags = StringFormatFlags.NoWrap,
                Alignment = GraphicsHelper.ToStringAlignment(TextAlign),
                LineAlignment = StringAlignment.Center
            };
            SolidBrush textBrush = new SolidBrush(this.ForeColor);
            try
            {
                switch (TextTransform)
                {
                    case TextTransform.None:
                        graphics.DrawString(Text, this.Font, textBrush, headingRect, format);
                        break;
                    case TextTransform.UpperCase:
                        // ToUpper and ToLower use the current culture, so the cased caption can
                        // differ between cultures.
                        graphics.DrawString(Text.ToUpper(), this.Font, textBrush, headingRect, format);
                        break;
                    case TextTransform.LowerCase:
                        graphics.DrawString(Text.ToLower(), this.Font, textBrush, headingRect, format);
                        break;
                }
            }
            finally
            {
                format?.Dispose();
                textBrush.Dispose();
            }

            // Called last, so the Paint event fires after the custom drawing and handlers draw
            // over the box and caption.
            base.OnPaint(e);
        }
    }
}
