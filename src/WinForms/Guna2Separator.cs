/*
 * Draws one line through the middle of the control, horizontal or vertical, using a pen built from
 * FillColor, FillThickness and FillStyle. Each property setter invalidates the control, so the
 * next paint shows the change. When UseTransparentBackground is on, background painting first
 * draws images of overlapping siblings from the parent's collection and then forces BackColor to
 * Transparent. Orientation changes only through the protected SetOrientation, which also resets
 * Size.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [Description("A Separator Control."),
    Designer(typeof(Designer.SeparatorDesigner))]
    public class Guna2Separator : Control, IControl
    {
        public Guna2Separator ()
        {
            // Not selectable, so the separator never takes focus when the user tabs through a
            // form.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            // Starting horizontal gives the default size of 200 by 10.
            SetOrientation(Orientation.Horizontal);
        }

        /// <summary>
        /// Chooses which axis OnPaint draws along; only SetOrientation writes it.
        /// </summary>
        private Orientation _fillOrientation;

        /// <summary>
        /// Overwrites Size as well, so calling it discards any size set earlier; vertical gives 10
        /// wide by 200 tall.
        /// </summary>
        protected void SetOrientation(Orientation orientation) 
        {
            _fillOrientation = orientation;
            if (orientation == Orientation.Vertical) 
            {
                Size = new Size(10, 200);
            }
            else 
            {
                Size = new Size(200, 10);
            }
        }

        public override Font Font { get => base.Font; set => base.Font = value; }
        public override string Text { get => base.Text; set => base.Text = value; }
        public override Color ForeColor { get => base.ForeColor; set => base.ForeColor = value; }

        /// <summary>
        /// True only while LicenseManager reports design-time usage, which means the control is
        /// hosted in the designer.
        /// </summary>
        public virtual bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        private Color _fillColor = Color.FromArgb(193, 200, 207);
        [Browsable(true)]
        [DefaultValue(typeof(Color), "193, 200, 207")]
        [Description("The BackColor that will fill the control.")]
        public virtual Color FillColor
        {
            get
            {
                return _fillColor;
            }
            set
            {
                _fillColor = value;
                Invalidate();
            }
        }

        private int _fillThickness = 1;
        [Browsable(true)]
        [DefaultValue(1)]
        [Description("The thickness of the separator control.")]
        public virtual int FillThickness
        {
            get
            {
                return _fillThickness;
            }
            set
            {
                // Zero or negative values are ignored without error, so the thickness always stays
                // at least 1.
                if (value > 0)
                {
                    _fillThickness = value;
                    Invalidate();
                }
            }
        }

        private DashStyle _fillStyle = DashStyle.Solid;
        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("The css-style of the separator.")]
        public virtual DashStyle FillStyle
        {
            get
            {
                return _fillStyle;
            }
            set
            {
                _fillStyle = value;
                Invalidate();
            }
        }

        private bool _useTransparentBackground = false;
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get
            {
                return _useTransparentBackground;
            }
            set
            {
                _useTransparentBackground = value;
                Invalidate();
            }
        }

        private void DrawTransparentBackground(Graphics g)
        {
            if (_useTransparentBackground)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.GammaCorrected;

                if (Parent != null)
                {
                    //walk through the controls of the parent that lie above this one
                    int childIndex = Parent.Controls.GetChildIndex(this);
                    // Runs from the last index down to just past this control's index; in Windows
                    // Forms higher indices sit further back in z-order.
                    for (int ctrlIdx = Parent.Controls.Count - 1; ctrlIdx > childIndex; ctrlIdx--)
                    {
                        Control c = Parent.Controls[ctrlIdx];   //grab control for this index

                        // Both Bounds values are in parent coordinates, so the overlap test
                        // compares like with like.
                        if (!c.Bounds.IntersectsWith(Bounds) || !c.Visible)   //only pull fresh bits where we need them
                            continue; //skip this control, it's not visible or overlapping

                        // Sized to the whole sibling; only the part that overlaps this control's
                        // clip area shows on screen.
                        Bitmap bmp = new Bitmap(c.Width, c.Height, g);

                        //copy from the background into the buffer
                        c.DrawToBitmap(bmp, c.ClientRectangle);

                        //Translate the graphic for the control 
                        g.TranslateTransform(c.Left - Left, c.Top - Top);

                        //Draw using the intersection clipped 
                        g.DrawImageUnscaled(bmp, Point.Empty);

                        // Reverses the earlier shift. If the sibling is at Left 50 and this
                        // control is at 80, the first shift is -30 and this one is +30, so the
                        // next sibling starts from the same origin.
                        g.TranslateTransform(Left - c.Left, Top - c.Top);
                        bmp.Dispose();
                    }
                }

                // Only assigns BackColor when it differs, so the property is not reset on every
                // paint.
                if (BackColor != Color.Transparent)
                {
                    BackColor = Color.Transparent;
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base call paints BackColor first, and the sibling images are then drawn over it.
            base.OnPaintBackground(e);
            DrawTransparentBackground(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            // Invalidates the whole control before the base handler runs, so the centred line is
            // redrawn at the new midpoint.
            Invalidate();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The pen is disposed as soon as the line is drawn.
            using (Pen p = new Pen(_fillColor, _fillThickness))
            {
                p.DashStyle = _fillStyle;
                if (_fillOrientation == Orientation.Vertical)
                {
                    // Integer division picks the midpoint: a width of 10 gives x = 5, and a width
                    // of 9 gives 4.
                    int x = Width / 2;
                    g.DrawLine(p, x, 0, x, Height);
                }
                else
                {
                    int y = Height / 2;
                    g.DrawLine(p, 0, y, Width, y);
                }
            }
            base.OnPaint(e);
        }
    }
}
