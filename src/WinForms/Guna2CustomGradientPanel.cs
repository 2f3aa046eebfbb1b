/*
 * Paints a panel from a small cached gradient bitmap that is stretched to the control's size on
 * every paint. The four fill colours and the quality setting feed GradientCache, which rebuilds
 * that bitmap and invalidates the control. OnResize also rebuilds it, so a size change always
 * repaints from fresh pixels. OnPaint turns the cache into a full-size background, then clips it
 * to a rounded path or draws it as a plain rectangle. It then draws the main border, and draws the
 * per-side custom border last so that it sits on top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Panel))]
    [Description("Advanced panel control that supports gradient colors.")]
    public class Guna2CustomGradientPanel : Panel, IControl
    {
        /// <summary>
        /// Owned by this control: GradientCache disposes the previous bitmap before replacing it,
        /// and CreateBackgroundBitmap only reads it.
        /// </summary>
        private Bitmap _gradientBitmap;
        private CustomizableEdges _customizableEdges;
        private Color _fillColor;
        private Color _fillColor2;
        private Color _fillColor3;
        private Color _fillColor4;
        /// <summary>
        /// Side length in pixels of the square gradient bitmap, except that 100 means a bitmap the
        /// full size of the control.
        /// </summary>
        private int _quality;
        private DashStyle _borderStyle;
        private ShadowDecoration _shadowDecoration;
        private Color _borderColor;
        private int _borderThickness;
        private Color _customBorderColor;
        private Padding _customBorderThickness;
        private int _borderRadius;

        public Guna2CustomGradientPanel()
        {
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint. ResizeRedraw
            // repaints the whole surface after a resize instead of only the newly exposed strip.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | 
                ControlStyles.Selectable | ControlStyles.UserMouse | 
                ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | 
                ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            _customizableEdges = new CustomizableEdges();
            // The edges object keeps a reference back to this panel, so setting Owner here links
            // it to the control that paints it.
            _customizableEdges.Owner = this;
            _shadowDecoration = new ShadowDecoration(this);

            _fillColor = _fillColor2 = _fillColor3 = _fillColor4 = Color.White;
            _quality = 10;
            _borderThickness = 0;
            _customBorderThickness = new Padding(0);
            _borderRadius = 0;
            // Setting Size can raise OnResize, which already rebuilds the cache. The explicit call
            // below makes sure a gradient exists whether or not the size actually changed.
            Size = new Size(200, 200);
            GradientCache();
        }

        [Browsable(false)]
        public virtual bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("Style the control's border sides.")]
        public virtual CustomizableEdges CustomizableEdges
        {
            get => _customizableEdges;
            set
            {
                // Reassigning the same instance is ignored, so no repaint happens for it.
                if (_customizableEdges != value)
                {
                    _customizableEdges = value;

                    // A null value is stored as is and handed to the border helpers on the next
                    // paint.
                    if (_customizableEdges != null)
                        _customizableEdges.Owner = this;

                    Invalidate();
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        [Description("The BackColor that will fill the control.")]
        public virtual Color FillColor
        {
            get => _fillColor;
            set
            {
                _fillColor = value;
                // Every colour change rebuilds the whole bitmap and invalidates, so setting all
                // four colours in a row runs the pixel loop four times.
                GradientCache();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        [Description("The second fill BackColor in a gradient mode.")]
        public virtual Color FillColor2
        {
            get => _fillColor2;
            set
            {
                _fillColor2 = value;
                GradientCache();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        [Description("The third BackColor that will fill the control in a gradient mode.")]
        public virtual Color FillColor3
        {
            get => _fillColor3;
            set
            {
                _fillColor3 = value;
                GradientCache();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "White")]
        [Description("The fourth BackColor that will fill the control in a gradient mode.")]
        public virtual Color FillColor4
        {
            get => _fillColor4;
            set
            {
                _fillColor4 = value;
                GradientCache();
            }
        }

        [DefaultValue(10)]
        [Description("The gradient rendering quality option of the control.")]
        public virtual int Quality
        {
            get => _quality;
            set
            {
                // The value must be positive, because the Bitmap constructor throws for a zero or
                // negative size. At 100 the control's own Width and Height are used instead, each
                // at least 1.
                _quality = value;
                GradientCache();
            }
        }

        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public DashStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            get => _shadowDecoration;
            set
            {
                // Unlike the other setters, this one does not invalidate.
                if (_shadowDecoration != value)
                {
                    _shadowDecoration = value;

                    if (_shadowDecoration != null)
                        _shadowDecoration.Parent = this;
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The control's border color.")]
        public virtual Color BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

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
            get => _borderRadius;
            set
            {
                // Negative radii are clamped to zero, which selects the square-corner branch in
                // OnPaint. The shadow gets the same clamped radius so its outline matches the
                // panel's corners.
                _borderRadius = value < 0 ? 0 : value;
                ShadowDecoration.BorderRadius = _borderRadius;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns a Width by Height copy of the gradient, stretched from the small cached bitmap.
        /// It returns null when no cache exists. The caller owns the result and disposes it after
        /// each paint.
        /// </summary>
        private Bitmap CreateBackgroundBitmap()
        {
            Bitmap background = null;
            if (_gradientBitmap != null)
            {
                background = new Bitmap(Width, Height);
                using (var graphics = Graphics.FromImage(background))
                    GraphicsHelper.DrawImageInGraphics(graphics, _gradientBitmap, ImageLayout.Stretch, ClientRectangle, ClientRectangle, new Point(0, 0), RightToLeft);
            }
            return background;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            
            using (var background = CreateBackgroundBitmap())
            {
                if (_borderRadius > 0)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    // The helper takes a corner diameter, hence radius times two. The checked
                    // context makes an enormous radius throw OverflowException instead of wrapping
                    // to a negative value.
                    var path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(ClientRectangle), checked(_borderRadius * 2), CustomizableEdges);

                    if (background != null)
                    {
                        // The background matches the client size and the brush starts at the
                        // origin, so the texture maps one-to-one onto the rounded path without
                        // visible tiling.
                        using (var brush = new TextureBrush(background))
                        {
                            brush.TranslateTransform(0, 0);
                            g.FillPath(brush, path);
                        }

                        // Only reached when a background was painted. The border below is then
                        // drawn in HighQuality mode rather than AntiAlias.
                        g.SmoothingMode = SmoothingMode.HighQuality;
                    }

                    // A rounded border is drawn only for a positive thickness, using BorderColor
                    // and BorderStyle on the same edges as the fill.
                    if (_borderThickness > 0)
                    {
                        using (var brush = _borderThickness > 0 ? 
                            new SolidBrush(_borderColor) : 
                            new SolidBrush(_fillColor))
                            GraphicsHelper.DrawRoundedBorder(g, 
                                brush, 
                                ClientRectangle, 
                                _borderRadius, 
                                _borderThickness, 
                                _borderStyle, CustomizableEdges);
                    }
                    path.Dispose();
                }
                else
                {
                    // Fill the control background.
                    if (background != null)
                    {
                        g.DrawImage(background, ClientRectangle);
                    }

                    // The square branch always calls DrawBorder and passes a thickness of zero for
                    // any negative value.
                    using (var brush = new SolidBrush(_borderColor))
                        GraphicsHelper.DrawBorder(g,
                            brush, ClientRectangle,
                            _borderThickness > 0 ? _borderThickness : 0,
                            _borderStyle);
                }

                // Runs in both branches and after the main border, so the custom border colour
                // overlays whatever was drawn there.
                GraphicsHelper.DrawCustomBorder(g, _customBorderColor, ClientRectangle, _customBorderThickness, _borderRadius, CustomizableEdges);
            }
            
            // The base call comes last, so Paint event subscribers draw over the gradient and
            // borders.
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // The rebuild comes before the base call so the new bitmap is ready when the
            // resize-triggered repaint happens. This matters most at quality 100, where the bitmap
            // size follows the control.
            GradientCache();
            base.OnResize(e);
        }

        private void GradientCache()
        {
            if (_gradientBitmap != null)
                _gradientBitmap.Dispose();
            // The square bitmap is allocated before the quality-100 check. At 100 it is disposed
            // and replaced by a bitmap of the control's size, at least 1x1 so that a control sized
            // to nothing, such as one docked in a minimized form, still has one.
            _gradientBitmap = new Bitmap(_quality, _quality);

            if (_quality == 100)
            {
                if (_gradientBitmap != null)
                    _gradientBitmap.Dispose();
                _gradientBitmap = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
            }

            for (int x = 0; x <= _gradientBitmap.Width - 1; x++)
            {
                // The column's share of the width becomes a whole percent. With quality 10, x = 5
                // gives 5 / 10 * 100 = 50, and the last column x = 9 gives 90, so FillColor4
                // itself is never reached.
                double percent = Math.Round(x / (double)_gradientBitmap.Width * 100);
                // The horizontal blend runs from FillColor at the left towards FillColor4 at the
                // right. It is computed once per column and reused for every row of that column.
                Color horizontalColor = GraphicsHelper.BlendColor(int.Parse(percent.ToString()), _fillColor, _fillColor4);
                for (int y = 0; y <= _gradientBitmap.Height - 1; y++)
                {
                    percent = Math.Round(y / (double)_gradientBitmap.Height * 100);
                    // The vertical blend runs from FillColor3 at the top towards FillColor2 at the
                    // bottom. BlendColor at 50 percent then merges it with the column colour into the pixel.
                    Color verticalColor = GraphicsHelper.BlendColor(int.Parse(percent.ToString()), _fillColor3, _fillColor2);
                    _gradientBitmap.SetPixel(x, y, GraphicsHelper.BlendColor(50, horizontalColor, verticalColor));
                }
            }

            // Invalidating here makes every property that rebuilds the cache also trigger a
            // repaint, without a separate call.
            Invalidate();
        }
    }
}
