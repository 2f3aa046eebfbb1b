/*
 * A self-painted scroll bar: a filled track with a thumb and an optional border, no arrow buttons.
 * It runs horizontally unless bit 1 of its own window style is set (Guna2VScrollBar sets it), and
 * then vertically. Value follows the standard scroll bar's rules: it lies between Minimum and
 * Maximum, and the user can move it up to Maximum - LargeChange + 1. Dragging the thumb, clicking
 * the track, the arrow keys and the mouse wheel move Value and raise Scroll; every change of Value
 * raises ValueChanged. HoverState and PressedState colours, where set, replace the normal ones
 * while the cursor is over the thumb or the thumb is being dragged.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(HScrollBar))]
    [Description("A HScrollBar control.")]
    [DefaultEvent("Scroll")]
    public class Guna2HScrollBar : Control
    {
        private int _minimum;
        private int _maximum = 100;
        private int _value;
        private int _smallChange = 1;
        private int _largeChange = 10;
        private Color _fillColor = Color.FromArgb(243, 243, 243);
        private Color _thumbColor = Color.FromArgb(200, 200, 200);
        private Color _borderColor = Color.Empty;
        private ThumbStyle _thumbStyle = ThumbStyle.Inset;
        private Control _bindingContainer;
        private bool _hovered;
        private bool _dragging;
        // Distance from the thumb's start to the point where the drag began.
        private int _dragOffset;

        public event ScrollEventHandler Scroll;
        public event EventHandler ValueChanged;

        public Guna2HScrollBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            HoverState = new ScrollBarState();
            PressedState = new ScrollBarState();
            Size = IsVertical ? new Size(18, 200) : new Size(200, 18);
        }

        /// <summary>
        /// True when bit 1 of this control's window style is set.
        /// </summary>
        protected bool IsVertical => (CreateParams.Style & 1) != 0;

        [Browsable(false)]
        [DefaultValue(null)]
        public virtual Control BindingContainer
        {
            get => _bindingContainer;
            set => _bindingContainer = value;
        }

        [DefaultValue(0)]
        [Description("The lower limit of the scrollable range.")]
        public int Minimum
        {
            get => _minimum;
            set
            {
                _minimum = value;
                if (_maximum < value) _maximum = value;
                Value = _value;
                Invalidate();
            }
        }

        [DefaultValue(100)]
        [Description("The upper limit of the scrollable range.")]
        public int Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                if (_minimum > value) _minimum = value;
                Value = _value;
                Invalidate();
            }
        }

        [DefaultValue(0)]
        [Description("The position of the thumb; kept between Minimum and Maximum.")]
        public int Value
        {
            get => _value;
            set
            {
                value = Math.Max(_minimum, Math.Min(_maximum, value));
                if (_value != value)
                {
                    _value = value;
                    Invalidate();
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [DefaultValue(1)]
        [Description("The amount Value moves by for an arrow key or a wheel step.")]
        public int SmallChange
        {
            get => _smallChange;
            set => _smallChange = Math.Max(0, value);
        }

        [DefaultValue(10)]
        [Description("The amount Value moves by for a click on the track; also the visible part of the range.")]
        public int LargeChange
        {
            get => _largeChange;
            set
            {
                _largeChange = Math.Max(0, value);
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "243, 243, 243")]
        [Description("The colour of the track.")]
        public Color FillColor
        {
            get => _fillColor;
            set { _fillColor = value; Invalidate(); }
        }

        [DefaultValue(typeof(Color), "200, 200, 200")]
        [Description("The colour of the thumb.")]
        public Color ThumbColor
        {
            get => _thumbColor;
            set { _thumbColor = value; Invalidate(); }
        }

        [DefaultValue(typeof(Color), "")]
        [Description("The colour of the border; none is drawn while it is empty.")]
        public Color BorderColor
        {
            get => _borderColor;
            set { _borderColor = value; Invalidate(); }
        }

        [DefaultValue(ThumbStyle.Inset)]
        [Description("Inset draws the thumb inside the track's edges, Default across the track's full width.")]
        public ThumbStyle ThumbStyle
        {
            get => _thumbStyle;
            set { _thumbStyle = value; Invalidate(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The colours used while the cursor is over the thumb.")]
        public ScrollBarState HoverState { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The colours used while the thumb is being dragged.")]
        public ScrollBarState PressedState { get; }

        // The largest value the user can reach: the thumb then touches the track's end.
        private int UserMaximum => Math.Max(_minimum, _maximum - Math.Max(1, _largeChange) + 1);

        private int TrackLength => IsVertical ? ClientSize.Height : ClientSize.Width;

        private int ThumbLength
        {
            get
            {
                int range = _maximum - _minimum + 1;
                int length = (int)((long)TrackLength * Math.Max(1, _largeChange) / Math.Max(1, range));
                return Math.Min(TrackLength, Math.Max(Math.Min(10, TrackLength), length));
            }
        }

        // Where the thumb starts along the track.
        private int ThumbStart
        {
            get
            {
                int span = UserMaximum - _minimum;
                if (span <= 0) return 0;
                return (int)((long)(Math.Min(_value, UserMaximum) - _minimum) * (TrackLength - ThumbLength) / span);
            }
        }

        private Rectangle ThumbBounds
        {
            get
            {
                int inset = _thumbStyle == ThumbStyle.Inset ? 3 : 0;
                Size size = ClientSize;
                return IsVertical
                    ? new Rectangle(inset, ThumbStart, size.Width - 2 * inset, ThumbLength)
                    : new Rectangle(ThumbStart, inset, ThumbLength, size.Height - 2 * inset);
            }
        }

        /// <summary>
        /// Sets Value as the user moved it (limited to the reachable range) and raises Scroll.
        /// </summary>
        private void UserScroll(int value, ScrollEventType type)
        {
            int oldValue = _value;
            Value = Math.Max(_minimum, Math.Min(UserMaximum, value));
            OnScroll(new ScrollEventArgs(type, oldValue, _value,
                IsVertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll));
        }

        protected virtual void OnScroll(ScrollEventArgs e)
        {
            Scroll?.Invoke(this, e);
        }

        private static Color Pick(Color state, Color normal) => state.IsEmpty ? normal : state;

        protected override void OnPaint(PaintEventArgs e)
        {
            ScrollBarState state = _dragging ? PressedState : _hovered ? HoverState : null;
            Color fill = state == null ? _fillColor : Pick(state.FillColor, _fillColor);
            Color thumb = state == null ? _thumbColor : Pick(state.ThumbColor, _thumbColor);
            Color border = state == null ? _borderColor : Pick(state.BorderColor, _borderColor);

            using (SolidBrush brush = new SolidBrush(fill))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (SolidBrush brush = new SolidBrush(thumb))
                e.Graphics.FillRectangle(brush, ThumbBounds);
            if (!border.IsEmpty)
            {
                using (Pen pen = new Pen(border))
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            Focus();
            int at = IsVertical ? e.Y : e.X;
            Rectangle thumb = ThumbBounds;
            int start = IsVertical ? thumb.Y : thumb.X;
            if (at >= start && at < start + ThumbLength)
            {
                _dragging = true;
                _dragOffset = at - start;
                Invalidate();
            }
            else if (at < start)
            {
                UserScroll(_value - _largeChange, ScrollEventType.LargeDecrement);
            }
            else
            {
                UserScroll(_value + _largeChange, ScrollEventType.LargeIncrement);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging)
            {
                int free = TrackLength - ThumbLength;
                int start = (IsVertical ? e.Y : e.X) - _dragOffset;
                int value = free <= 0 ? _minimum
                    : _minimum + (int)Math.Round((double)start * (UserMaximum - _minimum) / free);
                UserScroll(value, ScrollEventType.ThumbTrack);
            }
            else
            {
                bool hovered = ThumbBounds.Contains(e.Location);
                if (hovered != _hovered)
                {
                    _hovered = hovered;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragging)
            {
                _dragging = false;
                UserScroll(_value, ScrollEventType.ThumbPosition);
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hovered)
            {
                _hovered = false;
                Invalidate();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int steps = e.Delta / 120;
            if (steps != 0)
            {
                UserScroll(_value - steps * _smallChange,
                    steps > 0 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Left:
                    UserScroll(_value - _smallChange, ScrollEventType.SmallDecrement);
                    e.Handled = true;
                    break;
                case Keys.Down:
                case Keys.Right:
                    UserScroll(_value + _smallChange, ScrollEventType.SmallIncrement);
                    e.Handled = true;
                    break;
            }
        }
    }
}
