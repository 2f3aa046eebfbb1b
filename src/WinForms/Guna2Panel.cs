/*
 * Draws a panel that paints itself: a fill, a border that is straight or rounded, an extra
 * per-side border, and a shadow that follows the corner radius. All painting runs through
 * OnPaintBackground and then OnPaint. With UseTransparentBackground on, OnPaintBackground first
 * draws copies of the sibling controls behind the panel. Every appearance setter calls Invalidate,
 * so a change shows on the next paint. BorderRadius is the one place the radius is clamped and
 * handed to the shadow, and AutoRoundedCorners and OnResize both route through it.
 */
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(Panel)), ToolboxItem(true)]
    [Description("An advanced panel control.")]
    public class Guna2Panel : Panel, IControl
    {
        /// <summary>
        /// The radius set by hand, kept while AutoRoundedCorners is on so that turning it off can
        /// restore that radius.
        /// </summary>
        private int _savedBorderRadius;
        private bool _autoRoundedCorners;
        private CustomizableEdges _customizableEdges;
        private DashStyle _borderStyle;
        private ShadowDecoration _shadowDecoration;
        private Color _fillColor;
        private Color _borderColor;
        private int _borderThickness;
        private Color _customBorderColor;
        /// <summary>
        /// One border width per side, drawn in CustomBorderColor by DrawCustomBorder.
        /// </summary>
        private Padding _customBorderThickness;
        private int _borderRadius;
        private bool _useTransparentBackground;
        public Guna2Panel()
        {         
            // UserPaint and AllPaintingInWmPaint send all drawing through the overrides below, and
            // ResizeRedraw repaints on every size change. SupportsTransparentBackColor must be set
            // because WinForms throws when Color.Transparent is assigned to BackColor without it,
            // which DrawTransparentBackground does.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.UserMouse | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            this.DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            _shadowDecoration = new ShadowDecoration(this);
            _customizableEdges = new CustomizableEdges();
            // The edges object gets a reference back to this panel, as the CustomizableEdges
            // setter also does for a replacement.
            _customizableEdges.Owner = this;
        }
        [Browsable(true), Description("If true, the border on the control is rounded off automatically."), DefaultValue(false)]
        public virtual bool AutoRoundedCorners
        {
            get
            {
                return _autoRoundedCorners;
            }
            set
            {
                // The radius is saved only while auto mode is off, so setting true twice does not
                // overwrite the hand-set value with the computed one.
                if (!_autoRoundedCorners)
                {
                    _savedBorderRadius = BorderRadius;
                }
                _autoRoundedCorners = value;
                if (_autoRoundedCorners)
                {
                    UpdateAutoRoundedCorners();
                }
                else
                {
                    BorderRadius = _savedBorderRadius;
                }
            }
        }
        /// <summary>
        /// The radius is half the shorter side minus one. For 200×40, Width &gt; Height gives
        /// 40/2-1 = 19; for a 30×30 square the else branch gives 14. A width of 1 gives -1, which
        /// the BorderRadius setter clamps to 0.
        /// </summary>
        private void UpdateAutoRoundedCorners()
        {
            if (_autoRoundedCorners)
            {
                if (this.Width > this.Height)
                {
                    this.BorderRadius = this.Height / 2 - 1;
                }
                else
                {
                    this.BorderRadius = this.Width / 2 - 1;
                }
            }
        }
        /// <summary>
        /// True only when LicenseManager reports design-time usage, as in a forms designer.
        /// </summary>
        public virtual bool IsDesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }



        [Browsable(true), Description("Style the control's border sides."), TypeConverter(typeof(ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual CustomizableEdges CustomizableEdges
        {
            get
            {
                return _customizableEdges;
            }
            set
            {
                // Reassigning the same instance does nothing. A null value is stored without
                // setting Owner, and the panel still repaints.
                if (_customizableEdges != value)
                {
                    _customizableEdges = value;
                    if (_customizableEdges != null)
                    {
                        _customizableEdges.Owner = this;
                    }
                    this.Invalidate();
                }
            }
        }


        [Browsable(true), Description("The css-like style of the border. You can customize the border to meet your design needs."), DefaultValue(DashStyle.Solid)]
        public DashStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
                this.Invalidate();
            }
        }

        [Browsable(true), Description("Shadow property of the control."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual ShadowDecoration ShadowDecoration
        {
            get
            {
                return _shadowDecoration;
            }
            set
            {
                // Replacing the shadow sets its Parent to this panel, but unlike the other setters
                // it does not call Invalidate.
                if (_shadowDecoration != value)
                {
                    _shadowDecoration = value;
                    if (_shadowDecoration != null)
                    {
                        _shadowDecoration.Parent = this;
                    }
                }
            }
        }

        [Browsable(true), Description("The BackColor that will fill the control."), DefaultValue(typeof(Color), "")]
        public virtual Color FillColor
        {
            get
            {
                return _fillColor;
            }
            set
            {
                _fillColor = value;
                this.Invalidate();
            }
        }


        [Browsable(true), Description("The control's border color."), DefaultValue(typeof(Color), "")]
        public virtual Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                this.Invalidate();
            }
        }

        [Browsable(true), Description("The border thickness. The higher the value, the thicker the border."), DefaultValue(0)]
        public virtual int BorderThickness
        {
            get
            {
                return _borderThickness;
            }
            set
            {
                _borderThickness = value;
                this.Invalidate();
            }
        }
        [Browsable(true), Description("Additional border color."), DefaultValue(typeof(Color), "")]
        public virtual Color CustomBorderColor
        {
            get
            {
                return _customBorderColor;
            }
            set
            {
                _customBorderColor = value;
                this.Invalidate();
            }
        }
        [DefaultValue(typeof(Padding), "0, 0, 0, 0"), Description("The thickness of the border. The higher the value, the thicker the border."), Browsable(true)]
        public virtual Padding CustomBorderThickness
        {
            get
            {
                return _customBorderThickness;
            }
            set
            {
                _customBorderThickness = value;
                this.Invalidate();
            }
        }
        [Browsable(true), Description("The curve angle of the control on all angles."), DefaultValue(0)]
        public virtual int BorderRadius
        {
            get
            {
                return _borderRadius;
            }
            set
            {
                // Negative radii become 0. The shadow is updated on every set, so it always uses
                // the same corner radius as the painted outline.
                _borderRadius = value < 0 ? 0 : value;
                ShadowDecoration.BorderRadius = _borderRadius;
                this.Invalidate();
            }
        }
        [DefaultValue(false), Description("If true, the background will allow a transparent color."), Browsable(true)]
        public virtual bool UseTransparentBackground
        {
            get
            {
                return _useTransparentBackground;
            }
            set
            {
                _useTransparentBackground = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Shows the controls behind the panel by painting them onto its own surface. A parent's
        /// child list runs from front (index 0) to back, so the siblings behind this panel have
        /// higher indexes. The loop walks from the last index down to this panel's index plus one.
        /// That draws the backmost sibling first, and nearer ones paint over it.
        /// </summary>
        private void DrawTransparentBackground(Graphics graphics)
        {
            if (_useTransparentBackground)
            {
                if (this.Parent != null)
                {
                    Bitmap transparentBitmap = default(Bitmap);
                    int childIndex = default(int);
                    int i = default(int);
                    int j = default(int);
                    Control sibling = default(Control);

                    if (this.BackColor != Color.Transparent)
                    {
                        // Forcing BackColor to Transparent lets the base background pass show the
                        // parent before the siblings are drawn on top.
                        this.BackColor = Color.Transparent;
                    }

                    childIndex = this.Parent.Controls.GetChildIndex(this);
                    i = childIndex + 1;
                    j = this.Parent.Controls.Count - 1;
                    while (j >= i)
                    {
                        sibling = this.Parent.Controls[j];
                        if (sibling.Visible)
                        {
                            // Only visible siblings whose bounds overlap this panel are captured.
                            // Each is rendered into a bitmap of its own size.
                            if (sibling.Bounds.IntersectsWith(this.Bounds))
                            {
                                transparentBitmap = new Bitmap(sibling.Width, sibling.Height, graphics);
                                sibling.DrawToBitmap(transparentBitmap, sibling.ClientRectangle);
                                // Moves the origin to the sibling's position relative to this
                                // panel. For a sibling at Left 50 and a panel at Left 80, the
                                // image is drawn at x = -30. The transform is undone two lines
                                // below, and the bitmap is disposed after each sibling.
                                graphics.TranslateTransform(sibling.Left - this.Left, sibling.Top - this.Top);
                                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                graphics.CompositingQuality = CompositingQuality.GammaCorrected;
                                graphics.DrawImageUnscaled(transparentBitmap, Point.Empty);
                                graphics.TranslateTransform(this.Left - sibling.Left, this.Top - sibling.Top);
                                transparentBitmap.Dispose();
                            }
                        }
                        j--;

                    }
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base pass paints BackColor and any BackgroundImage, and the sibling copies are
            // then drawn over it.
            base.OnPaintBackground(e);
            DrawTransparentBackground(e.Graphics);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsPath path = default(GraphicsPath);
            Graphics graphics = e.Graphics;
            // A positive radius selects the rounded path; a radius of 0 selects the plain
            // rectangle below.
            if (_borderRadius > 0)
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // The path's size argument is the radius doubled, in a checked context, so a
                // radius near int.MaxValue throws OverflowException instead of wrapping.
                path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(this.ClientRectangle), checked(_borderRadius * 2), CustomizableEdges);
                using (SolidBrush brush = new SolidBrush(_fillColor))
                {
                    graphics.FillPath(brush, path);
                }
                path.Dispose();
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // With no background image and a border thickness of 0, the rounded border is
                // drawn with a solid dash style whatever BorderStyle holds. In every other case
                // BorderStyle is passed through.
                if (BackgroundImage == null && _borderThickness == 0)
                {
                    using (SolidBrush brush = new SolidBrush(_borderColor))
                    {
                        GraphicsHelper.DrawRoundedBorder(graphics, brush, this.ClientRectangle, _borderRadius, _borderThickness, DashStyle.Solid, CustomizableEdges);
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(_borderColor))
                    {
                        GraphicsHelper.DrawRoundedBorder(graphics, brush, this.ClientRectangle, _borderRadius, _borderThickness, _borderStyle, CustomizableEdges);
                    }
                }
            }
            else
            {
                using (SolidBrush brush = new SolidBrush(_fillColor))
                {
                    graphics.FillRectangle(brush, this.ClientRectangle);
                }
                using (SolidBrush brush = new SolidBrush(_borderColor))
                {
                    GraphicsHelper.DrawBorder(graphics, brush, this.ClientRectangle, _borderThickness, _borderStyle);
                }
            }
            // The per-side custom border is drawn in both branches, after the main border, and
            // receives the radius and edge settings.
            GraphicsHelper.DrawCustomBorder(graphics, _customBorderColor, this.ClientRectangle, _customBorderThickness, _borderRadius, CustomizableEdges);
            // Raising the base Paint event last lets handlers attached to the panel draw over
            // everything painted here.
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Invalidate runs before the base resize handling, and the auto radius is recomputed
            // afterwards. That recomputation goes through the BorderRadius setter, which
            // invalidates again and resizes the shadow corners.
            this.Invalidate();
            base.OnResize(e);
            UpdateAutoRoundedCorners();
        }

        /// <summary>
        /// Exposes the base default window procedure as a public method that takes the message by
        /// value and passes a local copy by reference.
        /// </summary>
        public void DefWndProc(Message m)
        {
            base.DefWndProc(ref m);
        }
    }
}
