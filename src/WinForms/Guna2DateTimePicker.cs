/*
 * A date picker that paints its own body (the fill and border that Guna2TextBox paints) with its
 * Value written in the long date format. A left click opens a drop-down holding a MonthCalendar;
 * the day the user picks there becomes the date of Value, the time of day is kept, ValueChanged
 * is raised and the drop-down closes.
 */
using Guna.UI2.Designer;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(DateTimePicker)), ToolboxItem(true)]
    [Description("An advanced date-time picker control.")]
    [DefaultEvent("ValueChanged")]
    [Designer(typeof(DateTimePickerDesigner))]
    public class Guna2DateTimePicker : Control, IControl
    {
        private DateTime _value;
        private int _savedBorderRadius;
        private bool _autoRoundedCorners;
        private bool _animated;
        private bool _useTransparentBackground;
        private bool _indicateFocus;
        private DashStyle _borderStyle = DashStyle.Solid;
        private Color _fillColor = Color.White;
        private Color _borderColor = ColorPalette.Silver;
        private int _borderThickness = 1;
        private int _borderRadius;
        /// <summary>
        /// Built on the first click and reused; the calendar is the drop-down's only item.
        /// </summary>
        private ToolStripDropDown _dropDown;
        private MonthCalendar _calendar;

        [Description("Occurs when the Value property changes.")]
        public event EventHandler ValueChanged;

        public Guna2DateTimePicker()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            _value = DateTime.Now;
            Size = new Size(200, 36);
            Font = new Font("Segoe UI", 9f);
        }

        [Browsable(false)]
        public virtual bool IsDesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        [Browsable(true), Description("The date/time value assigned to the control.")]
        public DateTime Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    Invalidate();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        [Browsable(true), DefaultValue(false), Description("If true, the control will be animated while interacting with the mouse.")]
        public virtual bool Animated
        {
            get
            {
                return _animated;
            }
            set
            {
                _animated = value;
            }
        }

        [Browsable(true), DefaultValue(false), Description("If true, the border on the control is rounded off automatically.")]
        public virtual bool AutoRoundedCorners
        {
            get
            {
                return _autoRoundedCorners;
            }
            set
            {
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

        private void UpdateAutoRoundedCorners()
        {
            if (_autoRoundedCorners)
            {
                BorderRadius = Math.Min(Width, Height) / 2 - 1;
            }
        }

        [Browsable(true), DefaultValue(0), Description("The curve angle of the control on all angles.")]
        public virtual int BorderRadius
        {
            get
            {
                return _borderRadius;
            }
            set
            {
                _borderRadius = Math.Max(value, 0);
                Invalidate();
            }
        }

        [Browsable(true), DefaultValue(1), Description("The border thickness. The higher the value, the thicker the border.")]
        public virtual int BorderThickness
        {
            get
            {
                return _borderThickness;
            }
            set
            {
                _borderThickness = value;
                Invalidate();
            }
        }

        [Browsable(true), DefaultValue(DashStyle.Solid), Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public DashStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }

        [Browsable(true), DefaultValue(typeof(Color), "213, 218, 223"), Description("The control's border color.")]
        public virtual Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        [Browsable(true), DefaultValue(typeof(Color), "White"), Description("The BackColor that will fill the control.")]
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

        /// <summary>
        /// On, the background outside the rounded body is transparent; off, it follows the parent's
        /// BackColor again.
        /// </summary>
        [Browsable(true), DefaultValue(false), Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get
            {
                return _useTransparentBackground;
            }
            set
            {
                _useTransparentBackground = value;
                BackColor = value ? Color.Transparent : Color.Empty;
                Invalidate();
            }
        }

        [Browsable(true), DefaultValue(false), Description("The focus indicator.")]
        public virtual bool IndicateFocus
        {
            get
            {
                return _indicateFocus;
            }
            set
            {
                _indicateFocus = value;
                Invalidate();
            }
        }

        /// <summary>
        /// On, the height follows the font: the text height plus the border and a margin.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
                if (value)
                {
                    Height = PreferredHeight;
                }
            }
        }

        private int PreferredHeight
        {
            get
            {
                return Font.Height + 2 * _borderThickness + 10;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (AutoSize && (specified & BoundsSpecified.Height) != 0)
            {
                height = PreferredHeight;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (AutoSize)
            {
                Height = PreferredHeight;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateAutoRoundedCorners();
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

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                Focus();
                ShowDropDown();
            }
        }

        /// <summary>
        /// Opens the calendar under the control, on the day of Value.
        /// </summary>
        private void ShowDropDown()
        {
            if (_dropDown == null)
            {
                _calendar = new MonthCalendar { MaxSelectionCount = 1 };
                _calendar.DateSelected += (s, e) =>
                {
                    _dropDown.Close();
                    Value = e.Start.Date + _value.TimeOfDay;
                };
                _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                _dropDown.Items.Add(new ToolStripControlHost(_calendar) { Margin = Padding.Empty, Padding = Padding.Empty });
            }
            _calendar.SetDate(_value);
            _dropDown.Show(this, new Point(0, Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Guna2TextBox.PaintBody(e.Graphics, ClientRectangle, BorderRadius, BorderThickness, BorderStyle, FillColor, BorderColor, null);
            GraphicsHelper.DrawText(this, e.Graphics, _value.ToLongDateString(), Font, ForeColor, ClientRectangle, StringAlignment.Near, true, Padding, true);
            if (_indicateFocus && Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(ClientRectangle, -(_borderThickness + 2), -(_borderThickness + 2)));
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _dropDown != null)
            {
                _dropDown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
