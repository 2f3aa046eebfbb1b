/*
 * Self-painted track bar. A track in FillColor runs along the control and a thumb in ThumbColor
 * marks Value between Minimum and Maximum, from left to right; when bit 1 of its own window style
 * is set (as Guna2VTrackBar does through CreateParams) it runs from top to bottom instead.
 * Pressing the mouse on the track moves the thumb there and dragging carries it along; the arrow
 * keys step by SmallChange and the page keys by LargeChange. Each such move raises Scroll, and
 * every change of Value raises ValueChanged. Style chooses a round thumb on a round track
 * (Default) or a square thumb on a flat track (Metro).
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
    [Description("A TrackBar Control.")]
    [ToolboxBitmap(typeof(TrackBar))]
    [DefaultEvent("Scroll")]
    [Designer(typeof(Designer.TrackBarDesigner))]
    public class Guna2TrackBar : Control
    {
        public Guna2TrackBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            Size = IsVertical ? new Size(23, 300) : new Size(300, 23);
        }

        /// <summary>
        /// Raised when the user moves the thumb with the mouse or the keyboard.
        /// </summary>
        [Description("Occurs when the user moves the thumb.")]
        public event EventHandler Scroll;

        [Description("Occurs when Value changes.")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// True when bit 1 of the window style is set; CreateParams is virtual, so a derived
        /// class's override decides.
        /// </summary>
        private bool IsVertical => (CreateParams.Style & 1) != 0;

        /// <summary>
        /// True between a left button press on the control and its release.
        /// </summary>
        private bool _dragging;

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
                Value = _value;
            }
        }

        private int _value = 50;
        /// <summary>
        /// Values outside Minimum..Maximum are moved to the nearer bound.
        /// </summary>
        [DefaultValue(50)]
        [Description("The position of the thumb, between Minimum and Maximum.")]
        public int Value
        {
            get { return _value; }
            set
            {
                int newValue = Math.Max(_minimum, Math.Min(_maximum, value));
                bool changed = newValue != _value;
                _value = newValue;
                Invalidate();
                if (changed)
                    ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private int _smallChange = 1;
        [DefaultValue(1)]
        [Description("The step of one arrow key press.")]
        public int SmallChange
        {
            get { return _smallChange; }
            set { _smallChange = value; }
        }

        private int _largeChange = 5;
        [DefaultValue(5)]
        [Description("The step of one Page Up or Page Down press.")]
        public int LargeChange
        {
            get { return _largeChange; }
            set { _largeChange = value; }
        }

        private Color _fillColor = ColorPalette.Silver;
        [DefaultValue(typeof(Color), "213, 218, 223")]
        [Description("The BackColor that will fill the control.")]
        public Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; Invalidate(); }
        }

        private Color _thumbColor = ColorPalette.Blue;
        [DefaultValue(typeof(Color), "94, 148, 255")]
        [Description("The trackbar's thumb color.")]
        public Color ThumbColor
        {
            get { return _thumbColor; }
            set { _thumbColor = value; Invalidate(); }
        }

        private TrackBarStyle _style = TrackBarStyle.Default;
        [DefaultValue(TrackBarStyle.Default)]
        [Description("Gets or Sets the style of the trackbar.")]
        public TrackBarStyle Style
        {
            get { return _style; }
            set { _style = value; Invalidate(); }
        }

        private bool _indicateFocus = false;
        [DefaultValue(false)]
        [Description("If true, the focus feedback will be enabled, otherwise false.")]
        public bool IndicateFocus
        {
            get { return _indicateFocus; }
            set { _indicateFocus = value; Invalidate(); }
        }

        /// <summary>
        /// Side of the thumb: the control's thickness less one pixel, at most 20.
        /// </summary>
        private int ThumbSize => Math.Max(2, Math.Min((IsVertical ? Width : Height) - 1, 20));

        /// <summary>
        /// How far the thumb's leading edge can travel along the control.
        /// </summary>
        private int TrackLength => (IsVertical ? Height : Width) - ThumbSize;

        private Rectangle ThumbRectangle
        {
            get
            {
                int size = ThumbSize;
                long range = (long)_maximum - _minimum;
                int offset = range > 0 ? (int)(Math.Max(0, TrackLength) * ((long)_value - _minimum) / range) : 0;
                return IsVertical
                    ? new Rectangle((Width - size) / 2, offset, size, size)
                    : new Rectangle(offset, (Height - size) / 2, size, size);
            }
        }

        /// <summary>
        /// The value whose thumb centre lies nearest to the given point along the track.
        /// </summary>
        private int ValueFromPoint(Point point)
        {
            int length = TrackLength;
            if (length <= 0)
                return _minimum;
            int position = (IsVertical ? point.Y : point.X) - ThumbSize / 2;
            position = Math.Max(0, Math.Min(length, position));
            long range = (long)_maximum - _minimum;
            return (int)(_minimum + (position * range + length / 2) / length);
        }

        /// <summary>
        /// Sets Value for a move made by the user and raises Scroll when the thumb moved.
        /// </summary>
        private void ScrollTo(long value)
        {
            int old = _value;
            Value = (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
            if (_value != old)
                Scroll?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Focus();
            _dragging = true;
            ScrollTo(ValueFromPoint(e.Location));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging)
                ScrollTo(ValueFromPoint(e.Location));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragging = false;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Left, Up and Page Up move towards Minimum, which lies left or at the top.
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                    ScrollTo((long)_value - _smallChange);
                    break;
                case Keys.Right:
                case Keys.Down:
                    ScrollTo((long)_value + _smallChange);
                    break;
                case Keys.PageUp:
                    ScrollTo((long)_value - _largeChange);
                    break;
                case Keys.PageDown:
                    ScrollTo((long)_value + _largeChange);
                    break;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle thumb = ThumbRectangle;
            int size = ThumbSize;
            const int thickness = 4;
            // The track runs between the thumb centres at both ends.
            Rectangle track = IsVertical
                ? new Rectangle((Width - thickness) / 2, size / 2, thickness, Math.Max(1, TrackLength))
                : new Rectangle(size / 2, (Height - thickness) / 2, Math.Max(1, TrackLength), thickness);

            using (SolidBrush fill = new SolidBrush(_fillColor))
            using (SolidBrush thumbBrush = new SolidBrush(_thumbColor))
            {
                if (_style == TrackBarStyle.Metro)
                {
                    g.FillRectangle(fill, track);
                    g.FillRectangle(thumbBrush, thumb);
                }
                else
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    using (GraphicsPath path = GraphicsHelper.CreateRoundedPath(track, thickness, null))
                        g.FillPath(fill, path);
                    g.FillEllipse(thumbBrush, thumb);
                    g.SmoothingMode = SmoothingMode.Default;
                }
            }

            if (_indicateFocus && Focused)
                ControlPaint.DrawFocusRectangle(g, ClientRectangle);
            base.OnPaint(e);
        }
    }
}
