/*
 * Self-painted progress bar. It fills the whole control with FillColor and paints the share of
 * Value between Minimum and Maximum in ProgressColor, from left to right. When bit 1 of its own
 * window style is set (as Guna2VProgressBar does through CreateParams) it lays itself out upright
 * and fills from the bottom up instead.
 */
using Guna.UI2.WinForms.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [Description("A ProgressBar Control.")]
    [ToolboxBitmap(typeof(ProgressBar))]
    public class Guna2ProgressBar : Control
    {
        public Guna2ProgressBar()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            Size = IsVertical ? new Size(30, 300) : new Size(300, 30);
        }

        /// <summary>
        /// True when bit 1 of the window style is set; CreateParams is virtual, so a derived
        /// class's override decides.
        /// </summary>
        private bool IsVertical => (CreateParams.Style & 1) != 0;

        private int _minimum = 0;
        [DefaultValue(0)]
        [Description("The lower bound of the range.")]
        public int Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;
                // Re-clamps Value into the new range and repaints.
                Value = _value;
            }
        }

        private int _maximum = 100;
        [DefaultValue(100)]
        [Description("The upper bound of the range.")]
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                // Re-clamps Value into the new range and repaints.
                Value = _value;
            }
        }

        private int _value = 0;
        /// <summary>
        /// Values outside Minimum..Maximum are moved to the nearer bound.
        /// </summary>
        [DefaultValue(0)]
        [Description("The current position, between Minimum and Maximum.")]
        public int Value
        {
            get { return _value; }
            set
            {
                _value = Math.Max(_minimum, Math.Min(_maximum, value));
                Invalidate();
            }
        }

        private Color _fillColor = ColorPalette.Silver;
        [DefaultValue(typeof(Color), "213, 218, 223")]
        [Description("The BackColor that will fill the control.")]
        public Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; Invalidate(); }
        }

        private Color _progressColor = ColorPalette.Blue;
        [DefaultValue(typeof(Color), "94, 148, 255")]
        [Description("The color of the filled share.")]
        public Color ProgressColor
        {
            get { return _progressColor; }
            set { _progressColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush fill = new SolidBrush(_fillColor))
                g.FillRectangle(fill, ClientRectangle);

            long range = (long)_maximum - _minimum;
            if (range > 0)
            {
                Rectangle r = ClientRectangle;
                if (IsVertical)
                {
                    int h = (int)(r.Height * ((long)_value - _minimum) / range);
                    r = new Rectangle(0, r.Height - h, r.Width, h);
                }
                else
                {
                    r.Width = (int)(r.Width * ((long)_value - _minimum) / range);
                }
                using (SolidBrush progress = new SolidBrush(_progressColor))
                    g.FillRectangle(progress, r);
            }
            base.OnPaint(e);
        }
    }
}
