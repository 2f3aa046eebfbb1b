/*
 * Self-painted busy indicator: circles in ProgressColor on a ring, moved one step on each tick of
 * a timer. The Default style draws eight circles standing round the ring, the lit one moving on
 * and the others fading behind it; the Windows style draws five circles running along the ring one
 * after another. CircleSize scales the circles. With AutoStart the animation starts when the
 * control is shown; otherwise Start() starts it. Stop() halts it on its current frame. When
 * UseTransparentBackground is on, the background is made transparent so the parent shows through.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(ProgressBar))]
    [Description("A ProgressIndicator Control.")]
    [Designer(typeof(Designer.ProgressIndicatorDesigner))]
    public class Guna2ProgressIndicator : Control
    {
        /// <summary>
        /// Number of timer ticks for one turn of the Windows style.
        /// </summary>
        private const int WindowsSteps = 36;

        private readonly Timer _timer;

        /// <summary>
        /// The animation frame, advanced by one on each tick.
        /// </summary>
        private int _step;

        public Guna2ProgressIndicator()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            Size = new Size(90, 90);
            _timer = new Timer { Interval = 50 };
            _timer.Tick += (sender, e) => { _step++; Invalidate(); };
        }

        private Color _progressColor = ColorPalette.Blue;
        [DefaultValue(typeof(Color), "94, 148, 255")]
        [Category("Appearance")]
        [Description("Gets or sets the base color for the circles.")]
        public Color ProgressColor
        {
            get { return _progressColor; }
            set { _progressColor = value; Invalidate(); }
        }

        private float _circleSize = 1f;
        [DefaultValue(1f)]
        [Category("Appearance")]
        [Description("Gets or sets the scale for the circles.")]
        public virtual float CircleSize
        {
            get { return _circleSize; }
            set { _circleSize = value; Invalidate(); }
        }

        private ProgressIndicatorStyle _style = ProgressIndicatorStyle.Default;
        [DefaultValue(ProgressIndicatorStyle.Default)]
        [Description("The progress style of the ProgressIndicator control.")]
        public virtual ProgressIndicatorStyle Style
        {
            get { return _style; }
            set { _style = value; Invalidate(); }
        }

        private bool _autoStart = true;
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Gets or sets a value indicating if the animation should start automatically.")]
        public bool AutoStart
        {
            get { return _autoStart; }
            set { _autoStart = value; }
        }

        private bool _useTransparentBackground = false;
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public bool UseTransparentBackground
        {
            get { return _useTransparentBackground; }
            set { _useTransparentBackground = value; Invalidate(); }
        }

        /// <summary>
        /// Starts the animation; calling it while running does nothing more.
        /// </summary>
        public void Start()
        {
            _timer.Start();
        }

        /// <summary>
        /// Stops the animation, leaving the current frame drawn.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (_autoStart && Visible)
                Start();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_useTransparentBackground && BackColor != Color.Transparent)
                BackColor = Color.Transparent;
            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float side = Math.Min(Width, Height);
            float diameter = side / 12f * _circleSize;
            float radius = side / 2f - diameter / 2f - 1f;
            PointF centre = new PointF(Width / 2f, Height / 2f);

            if (_style == ProgressIndicatorStyle.Windows)
            {
                // Five circles one behind another, 20 degrees apart, the lead one moving on by one
                // step a tick.
                for (int i = 0; i < 5; i++)
                {
                    double angle = (_step % WindowsSteps) * 360.0 / WindowsSteps - i * 20.0;
                    DrawCircle(g, _progressColor, centre, radius, angle, diameter);
                }
            }
            else
            {
                // Eight circles 45 degrees apart; the lit one is opaque and each one behind it is
                // an eighth fainter.
                for (int i = 0; i < 8; i++)
                {
                    int behind = ((_step - i) % 8 + 8) % 8;
                    Color color = Color.FromArgb(255 * (8 - behind) / 8, _progressColor);
                    DrawCircle(g, color, centre, radius, i * 45.0, diameter);
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Fills a circle of the given diameter centred on the ring at the given angle in degrees,
        /// measured clockwise from the top.
        /// </summary>
        private static void DrawCircle(Graphics g, Color color, PointF centre, float radius, double angle, float diameter)
        {
            double radians = angle * Math.PI / 180.0;
            float x = centre.X + radius * (float)Math.Sin(radians);
            float y = centre.Y - radius * (float)Math.Cos(radians);
            using (SolidBrush brush = new SolidBrush(color))
                g.FillEllipse(brush, x - diameter / 2f, y - diameter / 2f, diameter, diameter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
