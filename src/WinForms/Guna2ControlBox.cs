/*
 * Draws a caption button and acts on the form that contains it: a click minimizes, closes or
 * toggles maximize, unless CustomClick leaves the click to Click handlers alone. Mouse events set
 * MouseState and, when Animated, start an AnimationManager whose progress callback repaints the
 * control. DrawControlBox then blends the normal and HoverState colours by that progress, or
 * switches straight to them without animation. Painting fills a rounded or square body, draws the
 * border, and adds a glyph, either drawn into a small bitmap or as a Marlett character. In
 * transparent mode the siblings behind it are copied into the background, and when disabled the
 * whole drawing is rendered off-screen and greyed.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// The controlbox class that provides advanced controlbox functions including animations.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Button))]
    [Description("Advanced controlbox control that supports animations.")]
    public class Guna2ControlBox : Control, IControl
    {
        #region Declarations

        private ControlBoxState _HoverState;
        private CustomizableEdges _CustomizableEdges;
        /// <summary>
        /// When false, hover changes repaint at once; when true, colours fade through Animator
        /// progress.
        /// </summary>
        private bool _Animated = false;
        private ControlBoxStyle _ControlBoxStyle;
        /// <summary>
        /// When true, OnClick skips the window action and only repaints and raises Click.
        /// </summary>
        private bool _CustomClick = false;
        private int _BorderRadius = 0;
        private DashStyle _BorderStyle = DashStyle.Solid;
        private int _BorderThickness = 0;
        private ShadowDecoration _ShadowDecoration;
        private bool _UseTransparentBackground = false;
        /// <summary>
        /// Created by Animate in the constructor; its progress drives colour blending in
        /// DrawControlBox.
        /// </summary>
        private Material.Animation.AnimationManager Animator;
        internal bool _Close;
        /// <summary>
        /// Set on mouse down or enter and cleared on leave or lost focus, so OnMouseUp can tell
        /// whether the release happened over the control.
        /// </summary>
        private bool MouseInside;
        /// <summary>
        /// Both internal flags default to false and only add extra Invalidate calls on mouse and
        /// focus changes.
        /// </summary>
        internal bool _InvalidateOnMouse = false;
        internal bool _InvalidateOnLostFocus;
        /// <summary>
        /// Becomes true the first time this control writes the form's MaximumSize, so later
        /// maximizes keep updating it for the current screen.
        /// </summary>
        private bool _MaximumSizeApplied;
        private Color _FillColor = Color.Transparent;
        private Color _IconColor = Color.White;
        /// <summary>
        /// Used only for the Custom style, where each glyph is a Marlett character.
        /// </summary>
        private Font _customIconFont = new Font("Marlett", 10);
        private ControlBoxType _Type = ControlBoxType.CloseBox;
        private Color _PressedColor = Color.Black;
        private int _PressedDepth = 30;
        private bool _ShowIcon = true;
        private Color _BorderColor = Color.Black;
        /// <summary>
        /// Starts as OUT; the mouse handlers move it between OUT, HOVER and DOWN, and painting
        /// reads it.
        /// </summary>
        protected MouseState MouseState = MouseState.OUT;
        #endregion

        #region Constructor

        public Guna2ControlBox()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer lets OnPaintBackground
            // and OnPaint draw everything without flicker; Selectable lets the control take focus
            // so OnKeyDown can handle Space and Enter.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            // HoverState, edges and shadow must exist before InitializeControlBox, which sets the
            // shadow's Parent.
            _HoverState = new ControlBoxState() { Parent = this };
            _CustomizableEdges = new CustomizableEdges { Owner = this };
            _ShadowDecoration = new ShadowDecoration(this);
            Animate();
            InitializeControlBox();
            // Default 45 by 29 size; with the Top|Right anchor the button stays in the form's
            // top-right corner when the form resizes.
            Size = new Size(45, 29);
        }

        private void InitializeControlBox()
        {
            SuspendLayout();
            Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ShadowDecoration.Parent = this;
            ResumeLayout(false);
        }

        #endregion

        #region Properties

        public override string Text { get => base.Text; set => base.Text = value; }

        #endregion

        #region Design-Time Properties        

        /// <summary>
        /// Reads the license mode, which is Designtime while the designer constructs controls; the
        /// event handlers instead check the inherited DesignMode.
        /// </summary>
        public virtual bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the cursor is over the control.")]
        public virtual ControlBoxState HoverState { get => _HoverState; }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("Style the control's border sides.")]
        public virtual CustomizableEdges CustomizableEdges
        {
            get => _CustomizableEdges;
            // Only a different instance is taken; it is bound to this control as Owner so edge
            // changes can reach it, and null is stored without binding.
            set
            {
                if (_CustomizableEdges != value)
                {
                    _CustomizableEdges = value;
                    if (_CustomizableEdges != null)
                    {
                        _CustomizableEdges.Owner = this;
                    }
                    Invalidate();
                }
            }
        }
        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The BackColor that will fill the control.")]
        public virtual Color FillColor
        {
            get => _FillColor;
            set
            {
                _FillColor = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The control's icon color.")]
        public virtual Color IconColor
        {
            get => _IconColor;
            set
            {
                _IconColor = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the control will be animated while interacting with the mouse.")]
        public virtual bool Animated { get => _Animated; set => _Animated = value; }

        /// <summary>
        /// The getter reads the current font's size; the setter replaces the whole font with a new
        /// Marlett of that size.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(10f)]
        [Description("The size of the control's icon.")]
        public virtual float CustomIconSize
        {
            get => _customIconFont.Size;
            set
            {
                _customIconFont = new Font("Marlett", value);
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(ControlBoxType.CloseBox)]
        [Description("The controlbox type: close, maximize or minimize.")]
        public virtual ControlBoxType ControlBoxType
        {
            get => _Type;
            set
            {
                _Type = value;
                Invalidate();
            }
        }


        [Browsable(true)]
        [DefaultValue(ControlBoxStyle.Windows10)]
        [Description("The controlbox style: Windows or custom.")]
        public virtual ControlBoxStyle ControlBoxStyle
        {
            get => _ControlBoxStyle;
            set
            {
                _ControlBoxStyle = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        [Description("The color of the control when pressed down by the mouse.")]
        public virtual Color PressedColor
        {
            get => _PressedColor;
            set
            {
                _PressedColor = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(30)]
        [Description("The visual effect of the pressing event. This property helps animate the pressing event.")]
        public virtual int PressedDepth { get => _PressedDepth; set { _PressedDepth = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("If true, the Control's icon will be displayed, otherwise false.")]
        public virtual bool ShowIcon { get => _ShowIcon; set { _ShowIcon = value; Invalidate(); } }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("The custom click event of the Control.")]
        public virtual bool CustomClick { get => _CustomClick; set => _CustomClick = value; }

        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The curve angle of the control on all angles.")]
        public virtual int BorderRadius
        {
            get => _BorderRadius;
            set
            {
                // Negative values are clamped to 0, which selects the square drawing path, and the
                // shadow is given the same radius.
                _BorderRadius = (value < 0) ? 0 : value;
                ShadowDecoration.BorderRadius = _BorderRadius;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public virtual DashStyle BorderStyle
        {
            get => _BorderStyle;
            set
            {
                _BorderStyle = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        [Description("The control's border color.")]
        public virtual Color BorderColor
        {
            get => _BorderColor;
            set
            {
                _BorderColor = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The border thickness. The higher the value, the thicker the border.")]
        public virtual int BorderThickness
        {
            get => _BorderThickness;
            set
            {
                _BorderThickness = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            get => _ShadowDecoration;
            // Only a different, non-null instance gets its Parent set to this control; unlike
            // other setters it does not repaint.
            set
            {
                if (_ShadowDecoration != value)
                {
                    _ShadowDecoration = value;
                    if (_ShadowDecoration != null)
                    {
                        _ShadowDecoration.Parent = this;
                    }
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get => _UseTransparentBackground;
            set
            {
                _UseTransparentBackground = value;
                Invalidate();
            }
        }

        /// <summary>
        /// For transparent mode, paints the sibling controls that lie behind this one and overlap
        /// it onto this control's background.
        /// </summary>
        private void PaintTransparentBackground(Graphics graph)
        {
            if (_UseTransparentBackground)
            {
                graph.SmoothingMode = SmoothingMode.AntiAlias;
                graph.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graph.CompositingQuality = CompositingQuality.GammaCorrected;
                Control current;
                if (Parent != null)
                {
                    // In a Controls collection a higher index is further back in the z-order, so
                    // siblings after this control's index are the ones behind it.
                    int indexControls = Parent.Controls.GetChildIndex(this);
                    int index = Parent.Controls.Count - 1, i = indexControls + 1;

                    // Walks from the back-most sibling forward to the one just behind this
                    // control, so nearer siblings paint over farther ones.
                    for (; index >= i; index--)
                    {
                        current = Parent.Controls[index];
                        var relativeRectangle = current.Bounds;
                        if (relativeRectangle.IntersectsWith(Bounds) && current.Visible)
                        {
                            // Forcing a transparent BackColor lets the base background painting
                            // show the parent before the siblings are layered on.
                            if (BackColor != Color.Transparent)
                                BackColor = Color.Transparent;
                            using (var b = new Bitmap(current.Width, current.Height, graph))
                            {
                                current.DrawToBitmap(b, current.ClientRectangle);
                                // Shifts the origin to the sibling's position relative to this
                                // control, draws the snapshot, then shifts back; e.g. a sibling at
                                // Left 100 under a button at Left 120 is drawn at x = -20.
                                graph.TranslateTransform(current.Left - Left, current.Top - Top);
                                graph.DrawImageUnscaled(b, Point.Empty);
                                graph.TranslateTransform(Left - current.Left, Top - current.Top);
                            }
                        }

                    }
                }
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Base background first, then sibling snapshots, then OnPaint draws the button body
            // over them.
            base.OnPaintBackground(e);
            PaintTransparentBackground(e.Graphics);
        }
        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Uses HoverState.FillColor when set; otherwise derives a hover fill from FillColor
        /// through GraphicsHelper.BlendByBrightness with amount 15.
        /// </summary>
        Color GetHoverColor()
        {
            if (HoverState.FillColor != Color.Empty)
            {
                return HoverState.FillColor;
            }
            return GraphicsHelper.BlendByBrightness(_FillColor, Color.Black, Color.White, 15);
        }

        /// <summary>
        /// HoverState.IconColor when set, else the normal icon colour unchanged.
        /// </summary>
        Color GetHoverIconColor()
        {
            if (HoverState.IconColor != Color.Empty)
            {
                return HoverState.IconColor;
            }
            return _IconColor;
        }
        /// <summary>
        /// HoverState.BorderColor when set, else BorderColor adjusted by the same helper and amount
        /// as the hover fill.
        /// </summary>
        Color GetHoverBorderColor()
        {
            if (HoverState.BorderColor != Color.Empty)
            {
                return HoverState.BorderColor;
            }
            return GraphicsHelper.BlendByBrightness(BorderColor, Color.Black, Color.White, 15);
        }
        #endregion

        #region Animation Methods
        private void Animate()
        {
            // Each animation step advances progress by 0.1 in a linear curve, so a full fade takes
            // about ten steps.
            Animator = new Material.Animation.AnimationManager(true)
            {
                Increment = 0.1f,
                AnimationType = Material.Animation.AnimationType.Linear
            };
            // Every progress tick repaints, and DrawControlBox reads the new progress during that
            // paint.
            Animator.OnAnimationProgress += sender => Invalidate();
        }

        #endregion

        #region Override Events

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _Close = false;
            MouseInside = true;
            MouseState = MouseState.DOWN;
            if (_InvalidateOnMouse)
                Invalidate();
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _Close = false;
            // Because MouseInside is still true from the press, releasing over the button returns
            // to HOVER, while releasing after leaving it gives OUT.
            MouseState = (MouseInside ? MouseState.HOVER : MouseState.OUT);
            if (_InvalidateOnMouse)
                Invalidate();
            base.OnMouseUp(e);
            if (_Animated)
            {
                if (!DesignMode)
                {
                    // Fades towards the hover colours if still hovering, otherwise back to normal;
                    // animation is skipped in the designer.
                    Animator.StartNewAnimation(MouseState == MouseState.HOVER ? Material.Animation.AnimationDirection.In : Material.Animation.AnimationDirection.Out, null);
                }
            }
            else
                Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _Close = false;
            MouseInside = true;
            MouseState = MouseState.HOVER;
            if (_InvalidateOnMouse)
                Invalidate();
            base.OnMouseEnter(e);
            if (_Animated)
            {
                if (!DesignMode)
                {
                    Animator.StartNewAnimation(Material.Animation.AnimationDirection.In);
                }
            }
            else
                Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _Close = false;
            MouseInside = false;
            MouseState = MouseState.OUT;
            if (_InvalidateOnMouse)
                Invalidate();
            base.OnMouseLeave(e);
            // Without animation the colour change shows on this repaint; with animation the
            // fade-out does it.
            if (!_Animated)
                Invalidate();
            else if (!DesignMode)
            {
                Animator.StartNewAnimation(Material.Animation.AnimationDirection.Out);
            }
        }


        /// <summary>
        /// Drops any hover or pressed look when focus moves away; a repaint happens only when
        /// _InvalidateOnLostFocus is set.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            _Close = false;
            MouseInside = false;
            MouseState = MouseState.OUT;
            if (_InvalidateOnLostFocus)
            {
                Invalidate();
            }
            base.OnLostFocus(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Focus is taken first so keyboard activation and lost-focus handling follow the
            // click.
            Focus();
            var form = FindForm();
            if (!CustomClick)
            {
                if (_Type == ControlBoxType.MinimizeBox)
                {
                    form.WindowState = FormWindowState.Minimized;
                }
                else if (_Type == ControlBoxType.CloseBox)
                {
                    // Close is skipped when the control has no form; the minimize and maximize
                    // branches use the form directly.
                    form?.Close();
                }
                else if (_Type == ControlBoxType.MaximizeBox)
                {
                    // A maximized form is restored; otherwise the maximized bounds are computed
                    // from the screen under the cursor so the window leaves the taskbar uncovered.
                    if (form.WindowState == FormWindowState.Maximized)
                    {
                        form.WindowState = FormWindowState.Normal;
                    }
                    else
                    {
                        var edge = Edge.BOTTOM;
                        var screen = Screen.FromPoint(Cursor.Position);
                        var maximizedBounds = screen.WorkingArea;
                        var screenBounds = screen.Bounds;
                        var workingArea = screen.WorkingArea;
                        var dx = workingArea.Left - screenBounds.Left;
                        var dy = workingArea.Top - screenBounds.Top;
                        var offset = 0;

                        // Equal widths mean the reserved strip is above or below the working area,
                        // and a working area starting lower than the screen marks it as TOP;
                        // otherwise a working area starting further right marks LEFT.
                        if (workingArea.Width == screenBounds.Width)
                        {
                            edge = dy == 0 ? Edge.BOTTOM : Edge.TOP;
                        }
                        else
                        {
                            edge = dx != 0 ? Edge.LEFT : Edge.RIGHT;
                        }

                        // The strip's thickness becomes the offset: e.g. a 1920x1080 screen with
                        // working area (60,0,1860,1080) gives LEFT and offset 60, so the bounds are
                        // (60,0,1860,1080).
                        if (edge == Edge.LEFT || edge == Edge.RIGHT)
                        {
                            offset = screenBounds.Width - workingArea.Width;
                        }
                        else
                        {
                            offset = screenBounds.Height - workingArea.Height;
                        }

                        if (edge == Edge.LEFT)
                        {
                            maximizedBounds = new Rectangle(offset,
                                0,
                                workingArea.Width,
                                workingArea.Height);
                        }
                        else if (edge == Edge.RIGHT)
                        {
                            maximizedBounds = new Rectangle(0,
                                0,
                                workingArea.Width,
                                workingArea.Height);
                        }
                        else if (edge == Edge.TOP)
                        {
                            // Example: working area (0,40,1920,1040) on a 1920x1080 screen gives
                            // dy 40, TOP, and bounds (0,40,1920,1040); a bottom strip gives
                            // (0,0,1920,1040).
                            maximizedBounds = new Rectangle(0,
                                offset,
                                workingArea.Width,
                                workingArea.Height);
                        }
                        else if (edge == Edge.BOTTOM)
                        {
                            maximizedBounds = new Rectangle(0,
                                0,
                                workingArea.Width,
                                workingArea.Height);
                        }

                        // MaximizedBounds is protected on Form, so it is set by name through
                        // ReflectionHelper before the state change that uses it.
                        ReflectionHelper.SetProperty(form, "MaximizedBounds", maximizedBounds);
                        // MaximumSize is written only when the form has none in one dimension or
                        // this control wrote it before, so a size set by the form's owner is left
                        // alone.
                        if (form.MaximumSize.Width == 0 || form.MaximumSize.Height == 0 || _MaximumSizeApplied)
                        {
                            _MaximumSizeApplied = true;
                            form.MaximumSize = new Size(maximizedBounds.Width, maximizedBounds.Height);
                        }
                        form.WindowState = FormWindowState.Maximized;
                    }
                }
            }
            // Repaints so the maximize glyph matches the new window state; Click handlers then run
            // after the window action.
            Invalidate();
            base.OnClick(e);
        }
        public void PerformClick()
        {
            // Runs the same path as a mouse click, including the window action unless CustomClick
            // is set.
            OnClick(EventArgs.Empty);
        }
        enum Edge
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT
        }
        /// <summary>
        /// KeyData must equal the key exactly, so Space or Enter with a modifier such as Shift does
        /// not click.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space || e.KeyData == Keys.Return)
            {
                PerformClick();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
        #endregion

        #region Drawing

        /// <summary>
        /// Returns a new 10x10 bitmap holding the glyph for the current type; the caller owns and
        /// disposes it.
        /// </summary>
        private Image DrawGlyph(Color Forecolor, Color BackColor)
        {
            var glyph = new Bitmap(10, 10);
            var graph = Graphics.FromImage(glyph);
            var pen = new Pen(Forecolor, 1F);
            switch (_Type)
            {
                case ControlBoxType.MinimizeBox:
                    graph.DrawLine(pen, new Point(0, 5), new Point(10, 5));
                    break;
                case ControlBoxType.MaximizeBox:
                    // When the form is maximized, two overlapping squares are drawn; filling the
                    // front one with the back colour hides the rear square's lines behind it.
                    if (FindForm().WindowState == FormWindowState.Maximized)
                    {
                        graph.DrawRectangle(pen, new Rectangle(2, 0, 7, 7));
                        using (var brush = new SolidBrush(BackColor)) graph.FillRectangle(brush, new Rectangle(0, 2, 7, 7));
                        graph.DrawRectangle(pen, new Rectangle(0, 2, 7, 7));
                    }
                    else
                        graph.DrawRectangle(pen, new Rectangle(0, 0, 9, 9));
                    break;
                case ControlBoxType.CloseBox:
                    graph.SmoothingMode = SmoothingMode.AntiAlias;
                    graph.DrawLine(pen, new Point(0, 0), new Point(10, 10));
                    graph.DrawLine(pen, new Point(0, 9), new Point(9, 0));
                    graph.DrawLine(pen, new Point(0, 0), new Point(10, 10));
                    graph.DrawLine(pen, new Point(0, 9), new Point(9, 0));
                    break;
            }

            pen.Dispose();
            graph.Dispose();
            return glyph;
        }
        /// <summary>
        /// Chooses the fill, icon and border colours, then draws the body, the border and the glyph
        /// in that order.
        /// </summary>
        private void DrawControlBox(Graphics g)
        {
            Color backcolor = _FillColor;
            Color foreColorControlBox = _IconColor;
            Color borderColor = BorderColor;

            // When animated outside the designer, progress 0 to 1 is scaled to a 0 to 100 blend
            // weight for all three colours; e.g. progress 0.35 gives weight 35.
            if (_Animated && !DesignMode)
            {
                backcolor = GraphicsHelper.BlendColor((int)Math.Round(Animator.GetProgress() * 100), backcolor, GetHoverColor());
                foreColorControlBox = GraphicsHelper.BlendColor((int)Math.Round(Animator.GetProgress() * 100), foreColorControlBox, GetHoverIconColor());
                borderColor = GraphicsHelper.BlendColor((int)Math.Round(Animator.GetProgress() * 100), borderColor, GetHoverBorderColor());
            }
            else if (MouseState == MouseState.HOVER || MouseState == MouseState.DOWN)
            {
                backcolor = GetHoverColor();
                foreColorControlBox = GetHoverIconColor();
                borderColor = GetHoverBorderColor();
            }

            // While pressed, the fill is the hover fill, or FillColor if none is set, blended with
            // PressedColor by PressedDepth; a depth of 0 keeps the hover fill.
            if (MouseState == MouseState.DOWN && _PressedDepth > 0)
            {
                backcolor = GraphicsHelper.BlendColor(_PressedDepth, HoverState.FillColor != Color.Empty ? HoverState.FillColor : _FillColor, _PressedColor);
            }

            if (BorderRadius > 0)
            {
                // The rounded path is built from twice BorderRadius and honours CustomizableEdges;
                // a border is drawn only when BorderThickness is not 0.
                GraphicsPath RoundControlBox = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(ClientRectangle), BorderRadius * 2, CustomizableEdges);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (var brush = new SolidBrush(backcolor)) g.FillPath(brush, RoundControlBox);
                RoundControlBox.Dispose();

                if (BorderThickness != 0)
                {
                    using (var brush = new SolidBrush(borderColor))
                        GraphicsHelper.DrawRoundedBorder(g, brush, ClientRectangle, BorderRadius, BorderThickness, BorderStyle, CustomizableEdges);
                }
            }
            else
            {
                g.SmoothingMode = SmoothingMode.Default;
                using (var brush = new SolidBrush(backcolor)) g.FillRectangle(brush, ClientRectangle);

                using (var brush = new SolidBrush(borderColor))
                    GraphicsHelper.DrawBorder(g, brush, ClientRectangle, BorderThickness, BorderStyle);
            }

            // With ShowIcon off only the body and border are drawn.
            if (!_ShowIcon)
                return;

            if (_ControlBoxStyle != ControlBoxStyle.Custom)
            {
                // Centres the 10x10 glyph; for the default 45x29 size the box starts at (17,9)
                // because integer halves give 22 and 14.
                Rectangle glyphRect = new Rectangle((Width / 2) - 5, (Height / 2) - 5, 10, 10);
                // The fill colour is passed so the maximized-state glyph can paint its front
                // square in the body colour.
                Image glyph = DrawGlyph(foreColorControlBox, backcolor);

                try
                {
                    g.DrawImage(glyph, glyphRect);
                }
                finally
                {
                    if (glyph != null)
                    {
                        glyph.Dispose();
                    }
                }
            }
            else
            {
                StringFormat stringFormat = new StringFormat()
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                var iconBrush = new SolidBrush(foreColorControlBox);
                try
                {
                    switch (_Type)
                    {
                        case ControlBoxType.MinimizeBox:
                            // Each type draws its own Marlett character centred in a rectangle
                            // moved down by one pixel.
                            g.DrawString("0", _customIconFont, iconBrush, new Rectangle(0, 1, Width, Height), stringFormat);
                            break;
                        case ControlBoxType.MaximizeBox:
                            g.DrawString((FindForm().WindowState == FormWindowState.Maximized ? "2" : "1"), _customIconFont, iconBrush, new Rectangle(0, 1, Width, Height), stringFormat);
                            break;
                        case ControlBoxType.CloseBox:
                            g.DrawString("r", _customIconFont, iconBrush, new Rectangle(0, 1, Width, Height), stringFormat);
                            break;
                    }
                }
                finally
                {
                    if (stringFormat != null)
                    {
                        stringFormat.Dispose();
                    }
                    iconBrush.Dispose();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // A disabled control is drawn into an off-screen bitmap first, and
                // ControlPaint.DrawImageDisabled puts a greyed copy on screen.
                if (!Enabled)
                {
                    using (var grayscaleImage = new Bitmap(Width, Height))
                    {
                        using (var g = Graphics.FromImage(grayscaleImage))
                        {
                            this.DrawControlBox(g);
                        }
                        ControlPaint.DrawImageDisabled(e.Graphics, grayscaleImage, 0, 0, Color.White);
                    }
                }
                else
                    this.DrawControlBox(e.Graphics);
            }
            catch { }
            // Any exception while drawing is swallowed, so base.OnPaint still runs and raises
            // Paint.
            base.OnPaint(e);
        }
        #endregion
    }
}
