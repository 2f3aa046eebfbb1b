/*
 * A text box that paints its own body: a fill and a straight or rounded border, drawn through
 * GraphicsHelper with the corners chosen by CustomizableEdges. The typing happens in an inner
 * PlaceholderTextBox without a border, laid inside the body and coloured with FillColor. Text,
 * PlaceholderText and PlaceholderForeColor are the inner box's own values, and the inner box's
 * TextChanged is raised again as this control's TextChanged.
 */
using Guna.UI2.Designer;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Internal;
using Guna.UI2.WinForms.Suite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(TextBox)), ToolboxItem(true)]
    [Description("An advanced text box control.")]
    [DefaultEvent("TextChanged")]
    [Designer(typeof(TextBoxDesigner))]
    public class Guna2TextBox : Control, IControl
    {
        /// <summary>
        /// The box the user types in. A scroll bar bound to this control works on it directly.
        /// </summary>
        internal readonly PlaceholderTextBox InnerTextBox;

        private int _savedBorderRadius;
        private bool _autoRoundedCorners;
        private bool _animated;
        private CustomizableEdges _customizableEdges;
        private DashStyle _borderStyle = DashStyle.Solid;
        private Color _fillColor = Color.White;
        private Color _borderColor = ColorPalette.Silver;
        private int _borderThickness = 1;
        private int _borderRadius;

        public Guna2TextBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            _customizableEdges = new CustomizableEdges();
            _customizableEdges.Owner = this;
            InnerTextBox = new PlaceholderTextBox();
            InnerTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            InnerTextBox.BackColor = _fillColor;
            InnerTextBox.ForeColor = ForeColor;
            // The user's typing reaches this control's handlers as its own TextChanged.
            InnerTextBox.TextChanged += (s, e) => OnTextChanged(e);
            InnerTextBox.MultilineChanged += (s, e) => UpdateInnerBounds();
            Controls.Add(InnerTextBox);
            Size = new Size(200, 36);
            Font = new Font("Segoe UI", 9f);
        }

        /// <summary>
        /// True only when LicenseManager reports design-time usage, as in a forms designer.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsDesignMode
        {
            get
            {
                return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
            }
        }

        /// <summary>
        /// The inner box's text; nothing is kept in the control's own text.
        /// </summary>
        [Browsable(true), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public override string Text
        {
            get
            {
                return InnerTextBox.Text;
            }
            set
            {
                InnerTextBox.Text = value;
            }
        }

        [Browsable(true), DefaultValue(""), Description("The control's placeholder text."), Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public string PlaceholderText
        {
            get
            {
                return InnerTextBox.PlaceholderText;
            }
            set
            {
                InnerTextBox.PlaceholderText = value;
            }
        }

        /// <summary>
        /// The inner box calls this colour PlaceholderTextColor.
        /// </summary>
        [Browsable(true), DefaultValue(typeof(Color), "GrayText"), Description("The control's placeholder text ForeColor.")]
        public Color PlaceholderForeColor
        {
            get
            {
                return InnerTextBox.PlaceholderTextColor;
            }
            set
            {
                InnerTextBox.PlaceholderTextColor = value;
            }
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

        /// <summary>
        /// Turning on keeps the radius set by hand and derives one from the size; turning off
        /// restores it.
        /// </summary>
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
                UpdateInnerBounds();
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
                UpdateInnerBounds();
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

        /// <summary>
        /// Also the inner box's background, so the typing area is part of the body.
        /// </summary>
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
                InnerTextBox.BackColor = value;
                Invalidate();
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
                if (_customizableEdges != value)
                {
                    _customizableEdges = value;
                    if (_customizableEdges != null)
                    {
                        _customizableEdges.Owner = this;
                    }
                    Invalidate();
                }
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            InnerTextBox.ForeColor = ForeColor;
            base.OnForeColorChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateInnerBounds();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateAutoRoundedCorners();
            UpdateInnerBounds();
        }

        /// <summary>
        /// A click on the body outside the inner box still puts the caret in it.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            InnerTextBox.Focus();
        }

        /// <summary>
        /// Keeps the inner box clear of the border and of the rounded corners. A single-line box
        /// keeps its own height and is centred; a multiline box fills the height inside the border.
        /// </summary>
        private void UpdateInnerBounds()
        {
            int sideInset = _borderThickness + Math.Max(_borderRadius / 2, 4);
            int width = Math.Max(Width - 2 * sideInset, 1);
            if (InnerTextBox.Multiline)
            {
                int topInset = _borderThickness + 4;
                InnerTextBox.SetBounds(sideInset, topInset, width, Math.Max(Height - 2 * topInset, 1));
            }
            else
            {
                InnerTextBox.SetBounds(sideInset, (Height - InnerTextBox.Height) / 2, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaintBody(e.Graphics, ClientRectangle, BorderRadius, BorderThickness, BorderStyle, FillColor, BorderColor, CustomizableEdges);
            base.OnPaint(e);
        }

        /// <summary>
        /// The fill and border shared with Guna2DateTimePicker: a plain rectangle when the radius
        /// is 0, else the rounded path with the given corners.
        /// </summary>
        internal static void PaintBody(Graphics graphics, Rectangle bounds, int radius, int thickness, DashStyle dashStyle, Color fillColor, Color borderColor, CustomizableEdges corners)
        {
            using (SolidBrush fill = new SolidBrush(fillColor))
            using (SolidBrush border = new SolidBrush(borderColor))
            {
                if (radius <= 0)
                {
                    graphics.FillRectangle(fill, bounds);
                    GraphicsHelper.DrawBorder(graphics, border, bounds, thickness, dashStyle);
                    return;
                }
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (GraphicsPath path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(bounds), radius * 2, corners))
                {
                    graphics.FillPath(fill, path);
                }
                GraphicsHelper.DrawRoundedBorder(graphics, border, bounds, radius, thickness, dashStyle, corners);
            }
        }
    }
}
