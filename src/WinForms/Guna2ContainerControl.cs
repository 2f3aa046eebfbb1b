/*
 * Provides a panel that paints its own background, borders and corners instead of relying on the
 * system background. Property setters store a value and invalidate, and OnPaint later reads the
 * fields. It fills a rounded path or a plain rectangle, then draws the main border, then the
 * per-side custom border, then lets Paint handlers draw on top. OnPaintBackground can first copy
 * overlapping sibling controls into the background to imitate see-through filling. Resizing
 * recomputes the corner radius when AutoRoundedCorners is on, and the radius is also pushed to the
 * shadow decoration.
 */
using Guna.UI2.WinForms.Enums;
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
    [ToolboxBitmap(typeof(Panel))]
    [ToolboxItem(true)]
    public class Guna2ContainerControl : ContainerControl, IControl
    {
        #region Constructor
        public Guna2ContainerControl()
        {
            // Turning off Selectable keeps the panel from taking focus itself.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            // Setting DoubleBuffered sets both OptimizedDoubleBuffer and AllPaintingInWmPaint to
            // the helper's value, so this line can undo those two flags set just above.
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            // The shadow and edge objects are created before Size is assigned, because assigning
            // Size raises OnResize and later paints, which expect both objects to exist.
            shadowDecoration = new ShadowDecoration(this);
            customizableEdges = new CustomizableEdges();
            customizableEdges.Owner = this;
            Size = new Size(200, 200);
        }
        #endregion

        #region Rounded border 
        #region Private Fields

        /// <summary>
        /// Radius to restore when AutoRoundedCorners is switched off.
        /// </summary>
        private int manualBorderRadius;
        private bool autoRoundedCorners;
        private int borderRadius;

        #endregion
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the border on the control is rounded off automatically.")]
        public virtual bool AutoRoundedCorners
        {
            get => autoRoundedCorners;
            // The manual radius is captured on every assignment while the feature is off, so
            // switching it off from on restores the radius set by hand, and off again keeps it.
            set
            {
                if (!autoRoundedCorners)
                    manualBorderRadius = BorderRadius;

                autoRoundedCorners = value;
                if (autoRoundedCorners)
                    UpdateAutoRoundedCorners();
                else
                    BorderRadius = manualBorderRadius;
            }
        }

        /// <summary>
        /// Uses half the shorter side minus one, so the short ends become full semicircles; for
        /// example, 200x50 gives 50/2-1 = 24, and 200x200 takes the Width branch and gives 99.
        /// </summary>
        private void UpdateAutoRoundedCorners()
        {
            if (autoRoundedCorners)
            {
                if (this.Width > this.Height)
                {
                    BorderRadius = this.Height / 2 - 1;
                }
                else
                {
                    BorderRadius = this.Width / 2 - 1;
                }
            }
        }
        #endregion
        #region Customizable properties

        /// <summary>
        /// True while running inside a forms designer, based on the license manager's usage mode
        /// rather than the component's site.
        /// </summary>
        [Browsable(true)]
        public virtual bool IsDesignMode =>
            LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        private CustomizableEdges customizableEdges;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("Style the control's border sides.")]
        public virtual CustomizableEdges CustomizableEdges
        {
            get => customizableEdges;
            set
            {
                // Reassigning the same instance does nothing; a new non-null instance is linked
                // back to this panel, and null is stored as it is and passed to the drawing
                // helpers.
                if (customizableEdges != value)
                {
                    customizableEdges = value;
                    if (customizableEdges != null)
                    {
                        customizableEdges.Owner = this;
                    }
                    this.Invalidate();
                }
            }
        }

        private DashStyle borderStyle = DashStyle.Solid;
        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public DashStyle BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                this.Invalidate();
            }
        }

        private ShadowDecoration shadowDecoration;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            get => shadowDecoration;
            set
            {
                // Setting the same instance skips re-parenting. Unlike the other setters, this one
                // does not invalidate.
                if (shadowDecoration != value)
                {
                    shadowDecoration = value;
                    if (shadowDecoration != null)
                    {
                        shadowDecoration.Parent = this;
                    }
                }
            }
        }

        private Color fillColor = Color.White;
        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        [Description("The BackColor that will fill the control.")]
        public virtual Color FillColor
        {
            get => fillColor;
            set
            {
                fillColor = value;
                Invalidate();
            }
        }

        private Color borderColor = Color.Empty;
        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The control's border color.")]
        public virtual Color BorderColor
        {
            get => borderColor;
            set
            {
                borderColor = value;
                this.Invalidate();
            }
        }

        private int _borderThickness = 0;
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The border thickness. The higher the value, the thicker the border.")]
        public virtual int BorderThickness
        {
            get => _borderThickness;
            set
            {
                _borderThickness = value;
                Invalidate();
            }
        }

        private Color _customBorderColor = Color.Empty;
        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("Additional border color.")]
        public virtual Color CustomBorderColor
        {
            get => _customBorderColor;
            set
            {
                _customBorderColor = value;
                Invalidate();
            }
        }

        private Padding _customBorderThickness = new Padding(0, 0, 0, 0);
        [Browsable(true)]
        [DefaultValue(typeof(Padding), "0, 0, 0, 0")]
        [Description("The thickness of the border. The higher the value, the thicker the border.")]
        public virtual Padding CustomBorderThickness
        {
            get => _customBorderThickness;
            set
            {
                _customBorderThickness = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The curve angle of the control on all angles.")]
        public virtual int BorderRadius
        {
            get => borderRadius;
            set
            {
                // Negative values are clamped to 0, and 0 selects the plain rectangle branch in
                // OnPaint. The clamped value is forwarded so the shadow follows the same corner
                // radius.
                borderRadius = value < 0 ? 0 : value;
                ShadowDecoration.BorderRadius = borderRadius;
                Invalidate();
            }
        }

        private bool _useTransparentBackground = false;
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get => _useTransparentBackground;
            set
            {
                _useTransparentBackground = value;
                Invalidate();
            }
        }
        #endregion
        #region Drawing
        /// <summary>
        /// Imitates transparency by painting siblings that lie behind this panel into its
        /// background. In the parent's Controls collection, a higher index is further back in
        /// z-order, so the loop walks from the last index down to just after this control's own
        /// index. Only visible siblings whose bounds overlap this panel are drawn.
        /// </summary>
        private void DrawBackgroundTransparent(Graphics graph)
        {
            if (_useTransparentBackground)
            {
                int childIndex = this.Parent.Controls.GetChildIndex(this);
                for (int i = this.Parent.Controls.Count - 1; i >= childIndex + 1; i--)
                {
                    Control ctrl = this.Parent.Controls[i];
                    if (this.Bounds.IntersectsWith(ctrl.Bounds) && ctrl.Visible)
                    {
                        // Each sibling is rendered into a temporary bitmap of its own size, drawn
                        // at its offset relative to this panel, and then the transform is reversed
                        // by the same amount so the next sibling starts from this panel's origin.
                        var bitmap = new Bitmap(ctrl.Width, ctrl.Height, graph);
                        ctrl.DrawToBitmap(bitmap, ctrl.ClientRectangle);
                        graph.TranslateTransform(ctrl.Left - this.Left, ctrl.Top - this.Top);
                        graph.DrawImageUnscaled(bitmap, Point.Empty);
                        graph.TranslateTransform(this.Left - ctrl.Left, this.Top - ctrl.Top);
                        bitmap.Dispose();
                    }
                }
                if (this.Parent != null)
                {
                    graph.CompositingQuality = CompositingQuality.GammaCorrected;
                    graph.SmoothingMode = SmoothingMode.AntiAlias;
                    graph.PixelOffsetMode = PixelOffsetMode.HighQuality;
                }
                // BackColor is forced to Transparent, which the SupportsTransparentBackColor style
                // allows. The inequality check avoids assigning it, and so invalidating again, on
                // every paint.
                if (this.BackColor != Color.Transparent)
                    this.BackColor = Color.Transparent;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base background is painted first so the copied sibling images lie above it.
            base.OnPaintBackground(e);
            DrawBackgroundTransparent(e.Graphics);
        }

        protected override  void OnPaint(PaintEventArgs e)
        {
            var graph = e.Graphics;
            
            if (borderRadius > 0)
            {
                graph.SmoothingMode = SmoothingMode.AntiAlias;
                // CreateRoundedPath is given borderRadius * 2 as the corner size, while DrawRoundedBorder
                // below is given the radius itself.
                GraphicsPath path = GraphicsHelper.CreateRoundedPath(
                    GraphicsHelper.DeflateRectangle(this.ClientRectangle), borderRadius * 2, corners: CustomizableEdges);
                using (var brush = new SolidBrush(fillColor))
                    graph.FillPath(brush, path);
                path.Dispose();
                graph.SmoothingMode = SmoothingMode.HighQuality;

                // With no background image and a thickness of 0, the border is always requested as
                // solid, and borderStyle is ignored. In every other case the chosen dash style is
                // used.
                if (BackgroundImage == null && _borderThickness == 0)
                    using (var brush = new SolidBrush(BorderColor))
                        GraphicsHelper.DrawRoundedBorder(graph, brush, ClientRectangle,
                            borderRadius, _borderThickness, DashStyle.Solid, CustomizableEdges);
                else
                    using (var brush = new SolidBrush(BorderColor))
                        GraphicsHelper.DrawRoundedBorder(graph, brush, ClientRectangle,
                            borderRadius, _borderThickness, borderStyle, CustomizableEdges);

            }
            else
            {
                // With a radius of 0, a plain rectangle fill and a square border are used.
                using (var brush = new SolidBrush(fillColor))
                    graph.FillRectangle(brush, this.ClientRectangle);

                using (var brush = new SolidBrush(BorderColor))
                    GraphicsHelper.DrawBorder(graph, brush, ClientRectangle,
                        _borderThickness, borderStyle);
            }
            // The per-side custom border is drawn in both branches, after the main border, so it
            // paints over it where they meet.
            GraphicsHelper.DrawCustomBorder(graph, _customBorderColor, ClientRectangle,
                _customBorderThickness, borderRadius, CustomizableEdges);
            // The base call comes last so that Paint event handlers draw over the panel's own
            // background and borders.
            base.OnPaint(e);
        }
        #endregion

        protected override void OnResize(EventArgs e)
        {
            // The radius is recomputed after base.OnResize, so the new Width and Height are used,
            // and the BorderRadius setter invalidates again.
            this.Invalidate();
            base.OnResize(e);
            UpdateAutoRoundedCorners();
        }

        /// <summary>
        /// Public entry into the base class's protected default window procedure; m arrives by
        /// value and the base receives a reference to this local copy.
        /// </summary>
        public void DefWndProc(Message m)
        {
            base.DefWndProc(ref m);
        }
    }
}
