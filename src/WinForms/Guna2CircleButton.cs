/*
 * Renders and drives a circular button control: every paint rebuilds a resolved set of colors,
 * font and image from the default, hover, checked, pressed, focus and disabled states, then fills
 * the circle and draws the borders, images, text and press ripples clipped to the circle. Mouse,
 * key and focus handlers only update mouseState, start animations and invalidate. The three
 * AnimationManager instances invalidate on every progress tick, so colors are recomputed each
 * frame rather than stored. Clicks go through OnClick, which flips or sets Checked in toggle and
 * radio modes, and a checked radio button unchecks every sibling that implements
 * ICustomButtonControl. With AutoSize on, the size comes from measured text plus padding and image
 * size, applied through SetBoundsCore.
 */
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.Material.Animation;
using Guna.UI2.WinForms.Suite;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Guna.UI2.Designer;
using System.Security.Permissions;
using ButtonState = Guna.UI2.WinForms.Suite.ButtonState;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Paints itself entirely as an ellipse filling the client rectangle. The hover, checked and
    /// disabled ButtonState objects point back to it through Parent, and the default state is a
    /// live view of the control's own properties.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(System.Windows.Forms.Button))]
    [Description("Advanced circle button control with animation effects features."), Designer(typeof(CircleButtonDesigner))]
    public class Guna2CircleButton : Control, IButtonControl, IControl, ICustomButtonControl
    {
        /// <summary>
        /// Set once the focus ring is painted in DrawControl, and reset to false by focus, mouse
        /// and check changes.
        /// </summary>
        bool focusIndicatorDrawn;
        bool textFormatNoPrefix;
        DashStyle borderStyle;
        int borderThickness;
        ShadowDecoration shadowDecoration;
        Image image;
        Size imageSize;
        Point imageOffset;
        Point textOffset;
        HorizontalAlignment textAlign;
        HorizontalAlignment imageAlign;
        TextRenderingHint textRenderingHint;
        TextTransform textTransform;
        bool isChecked;
        Color customBorderColor;
        ButtonMode buttonMode;
        bool useTransparentBackground;

        /// <summary>
        /// Drives press ripples: each StartNewAnimation with a mouse location adds an entry, and
        /// CreateRippleBitmap reads the progress and source of every entry still counted.
        /// </summary>
        protected AnimationManager AnimationManager;
        /// <summary>
        /// Its single progress, multiplied by 100 and rounded, sets how far default colors blend
        /// toward hover colors when Animated is on.
        /// </summary>
        protected AnimationManager HoveredAnimationManager;
        /// <summary>
        /// Blends toward checked colors. The Checked setter starts it In or Out only when the value
        /// changes outside design mode.
        /// </summary>
        protected AnimationManager CheckedAnimationManager;

        /// <summary>
        /// True from mouse enter or press until mouse leave or focus loss; OnMouseUp uses it to
        /// choose HOVER or OUT after a release.
        /// </summary>
        bool isMouseInside;
        /// <summary>
        /// Rebuilt on every paint and reused at the end of DrawControl to clip ripples to the
        /// circle.
        /// </summary>
        GraphicsPath circlePath;
        bool indicateFocus;
        bool animatedGif;
        ButtonImages customImages;
        ButtonState hoverState;
        ButtonState checkedState;
        ButtonState disabledState;
        DefaultButtonState defaultState;
        /// <summary>
        /// Graphics over a small private bitmap, used only to measure Text for the preferred size,
        /// so measuring does not wait for a paint call.
        /// </summary>
        Graphics measureGraphics = Graphics.FromImage(new Bitmap(10, 10));
        Color borderColor = Color.Black;
        bool tile = true;
        Color fillColor = ColorPalette.Blue;
        Padding customBorderThickness = new Padding(0);
        Color pressedColor = Color.Black;
        int pressedDepth = 30;
        /// <summary>
        /// OUT, HOVER or DOWN; UpdateCurrentState and DrawControl read it to choose hover, pressed
        /// and focus visuals.
        /// </summary>
        internal MouseState mouseState = MouseState.OUT;
        /// <summary>
        /// Scratch state, overwritten by UpdateCurrentState at the start of every paint.
        /// </summary>
        ButtonState currentState = new ButtonState();

        public Guna2CircleButton()
        {
            // The managers are created before any property can call StartNewAnimation on them.
            InitializeAnimationManager();
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;

            customImages = new ButtonImages();
            customImages.Parent = this;
            // Must exist before SetDefaults, which sets ShadowDecoration.Mode through the
            // property.
            shadowDecoration = new ShadowDecoration(this);

            hoverState = new ButtonState();
            hoverState.Parent = this;
            checkedState = new ButtonState();
            checkedState.Parent = this;

            // Disabled defaults are grays. UpdateCurrentState copies these colors unchanged
            // whenever Enabled is false, so a disabled button shows no hover, check or press tint.
            disabledState = new ButtonState();
            disabledState.Parent = this;
            disabledState.CustomBorderColor = Color.DarkGray;
            disabledState.BorderColor = Color.DarkGray;
            disabledState.ForeColor = Color.FromArgb(141, 141, 141);
            disabledState.FillColor = Color.FromArgb(169, 169, 169);

            DialogResult = DialogResult.None;
            // SetDefaults writes image size, tile, alignment and rendering hint straight to their
            // fields, and sets Size, ForeColor and Font through the normal properties.
            SetDefaults();
            ResizeRedraw = true;
        }

        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessMnemonic(char charCode)
        {
            // With prefix processing on, Alt plus the letter after an ampersand in Text clicks the
            // button and runs the same toggle or radio logic as a mouse click. With
            // TextFormatNoPrefix the ampersand is plain text, so no mnemonic matches.
            if (!textFormatNoPrefix)
            {
                if (Control.IsMnemonic(charCode, this.Text))
                {
                    this.PerformClick();
                    return true;
                }
            }
            return base.ProcessMnemonic(charCode);
        }

        private void UpdateSize()
        {
            // Re-applies the current bounds with BoundsSpecified.Size so that SetBoundsCore swaps
            // in the measured preferred size; does nothing when AutoSize is off.
            if (this.AutoSize)
            {
                this.SetBoundsCore(this.Left, this.Top, this.Width, this.Height, BoundsSpecified.Size);
            }
        }

        /// <summary>
        /// Width is text width plus horizontal padding plus 26, and height is text height plus
        /// vertical padding plus 10. An image adds its height when Tile stacks it above the text,
        /// or its width when image and text sit side by side. Example: text measuring 40 by 15 with
        /// zero padding and a 20 by 20 image gives 66 by 25 with no image, 66 by 45 tiled and 86 by
        /// 25 untiled.
        /// </summary>
        private Size CalculatePreferredSize()
        {
            Size preferredSize = new Size();

            if (this.Image == null)
                preferredSize = new System.Drawing.Size(
                   (int)measureGraphics.MeasureString(this.Text, this.Font).Width + this.Padding.Left + this.Padding.Right + 26,
                   (int)measureGraphics.MeasureString(this.Text, this.Font).Height + this.Padding.Top + this.Padding.Bottom + 10);
            else if (this.Tile)
                preferredSize = new System.Drawing.Size(
                   (int)measureGraphics.MeasureString(this.Text, this.Font).Width + this.Padding.Left + this.Padding.Right + 26,
                   this.ImageSize.Height + (int)measureGraphics.MeasureString(this.Text, this.Font).Height + this.Padding.Top + this.Padding.Bottom + 10);
            else
                preferredSize = new System.Drawing.Size(
                   this.ImageSize.Width + (int)measureGraphics.MeasureString(this.Text, this.Font).Width + this.Padding.Left + this.Padding.Right + 26,
                   (int)measureGraphics.MeasureString(this.Text, this.Font).Height + this.Padding.Top + this.Padding.Bottom + 10);

            return preferredSize;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Ignores proposedSize, so layout always gets the same measured size.
            return this.CalculatePreferredSize();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // With AutoSize on, any size request is replaced by the measured size while the
            // location passes through unchanged. A location-only request keeps the given width and
            // height.
            if (AutoSize)
            {
                var preferredSize = CalculatePreferredSize();
                 
                if ((specified & BoundsSpecified.Size) != 0)
                {
                    width = preferredSize.Width;
                    height = preferredSize.Height;
                }
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        public DialogResult DialogResult { get; set; }

        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            // Calls OnClick directly, so toggle or radio state changes and the Click event fires
            // just as for a mouse or key click.
            OnClick(EventArgs.Empty);
        }

        [DefaultValue(false), Description("Turns off processing of prefix characters. Typically, the ampersand (&amp;) mnemonic-prefix character is interpreted as a directive to underscore the character that follows, and the double-ampersand (&amp;&amp;) mnemonic-prefix characters as a directive to print a single ampersand. By specifying (TextFormatNoPrefix = true), this processing is turned off. For example, an input string of \"A & amp;bc & amp;&amp;d\" with (TextFormatNoPrefix = true) applied would result in output of \"A & amp;bc & amp;&amp;d\"")]
        public virtual bool TextFormatNoPrefix
        {
            get { return textFormatNoPrefix; }
            set
            {
                textFormatNoPrefix = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hidden from the designer grid; DefaultAutoSize shows there under the name AutoSize
        /// instead and also resizes at once.
        /// </summary>
        [Browsable(false)]
        public new bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        [
            Browsable(true),
            DisplayName("AutoSize"),
            DefaultValue(false),
            Description("Enables automatic resizing based.")
        ]
        public virtual bool DefaultAutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
                UpdateSize();
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Resizes and repaints only when the text actually changes.
                if (base.Text != value)
                {
                    base.Text = value;
                    if (AutoSize)
                        UpdateSize();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Read through LicenseManager rather than the DesignMode property. UpdateCurrentState uses
        /// it to show the focus tint in the designer even without focus.
        /// </summary>
        public bool IsDesignMode
        {
            get
            {
                return (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
            }
        }

        /// <summary>
        /// Brush color of the focus ring, and with IndicateFocus the tint mixed into default colors
        /// at 20.
        /// </summary>
        [
            Browsable(true),
            Description("The focused color."),
            DefaultValue(typeof(Color), "")
        ]
        public virtual Color FocusedColor { get; set; }

        [
            Browsable(true),
            DefaultValue(DashStyle.Solid),
            Description("The css-like style of the border. You can customize the border to meet your design needs.")
        ]
        public virtual DashStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            Description("The border color of the control. If applied properly, the border will decorate the edge of the control.")
        ]
        public virtual Color BorderColor
        {
            get { return borderColor; }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// At zero no circle border is drawn unless the focus ring is shown, which then uses
        /// thickness 1.
        /// </summary>
        [
            Browsable(true),
            Description("The border thickness. The higher the value, the thicker the border."),
            DefaultValue(0)
        ]
        public virtual int BorderThickness
        {
            get { return borderThickness; }
            set
            {
                borderThickness = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
            Description("Shadow property of the control.")
        ]
        public virtual ShadowDecoration ShadowDecoration
        {
            get { return shadowDecoration; }
            set
            {
                // Reassigning hooks the new decoration to this control; null is stored as is.
                if (shadowDecoration != value)
                {
                    shadowDecoration = value;

                    if (shadowDecoration != null)
                        shadowDecoration.Parent = this;
                }
            }
        }

        /// <summary>
        /// Feeds DefaultState.Image, so it is the image shown when no hover, checked or disabled
        /// image overrides it. Changing it resizes under AutoSize.
        /// </summary>
        [
            Browsable(true),
            Description("The image of the control.")
        ]
        public virtual Image Image
        {
            get { return image; }
            set
            {
                if (image != value)
                {
                    image = value;
                    if (AutoSize)
                        UpdateSize();
                    Invalidate();
                }
            }
        }

        [
            Browsable(true),
            DefaultValue(typeof(Size), "20, 20"),
            Description("The size of the control's image.")
        ]
        public virtual Size ImageSize
        {
            get { return imageSize; }
            set
            {
                imageSize = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DefaultValue(typeof(Point), "0, 0"),
            Description("Setting the position of the control's image.")
        ]
        public virtual Point ImageOffset
        {
            get { return imageOffset; }
            set
            {
                imageOffset = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DefaultValue(typeof(Point), "0, 0"),
            Description("The control's text position.")
        ]
        public virtual Point TextOffset
        {
            get { return textOffset; }
            set
            {
                textOffset = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DefaultValue(HorizontalAlignment.Center),
            Description("The control's text alignment.")
        ]
        public virtual HorizontalAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                textAlign = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DefaultValue(HorizontalAlignment.Center),
            Description("The control's image alignment.")
        ]
        public virtual HorizontalAlignment ImageAlign
        {
            get { return imageAlign; }
            set
            {
                imageAlign = value;
                Invalidate();
            }
        }
        
        [
            Browsable(true),
            DefaultValue(TextRenderingHint.ClearTypeGridFit),
            Description("This property allows you to change how text is printed onto the control.")
        ]
        public virtual TextRenderingHint TextRenderingHint
        {
            get { return textRenderingHint; }
            set
            {
                textRenderingHint = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DefaultValue(TextTransform.None),
            Description("The control's text-transform property allows you to change the appearance of the text."),
        ]
        public virtual TextTransform TextTransform
        {
            get { return textTransform; }
            set
            {
                textTransform = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When true with Center image alignment, the image moves up and the text down so they
        /// stack. When false with Left or Right alignment, the text shifts sideways past the image.
        /// </summary>
        [
            Browsable(true),
            DefaultValue(true),
            Description("If true, tiles will be applied.")
        ]
        public virtual bool Tile
        {
            get { return tile; }
            set
            {
                tile = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Turns on hover and check color blending and press ripples; without it colors switch at
        /// once.
        /// </summary>
        [
           Browsable(true),
           DefaultValue(false),
           Description("If true, the control will be animated while interacting with the mouse.")
        ]
        public virtual bool Animated { get; set; }

        [
            Browsable(true),
            DefaultValue(false),
            Description("If true, the control will be \"pressed\" as its checked state changes.")
        ]
        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                // The animation starts only on a real change outside design mode. The flag is
                // still stored, focusIndicatorDrawn reset and OnCheckedChanged raised on every
                // assignment, even one that repeats the current value.
                if (!DesignMode && value != isChecked)
                {
                    if (value) CheckedAnimationManager.StartNewAnimation(AnimationDirection.In);
                    else CheckedAnimationManager.StartNewAnimation(AnimationDirection.Out);
                }

                isChecked = value;
                focusIndicatorDrawn = false;
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        [
            Browsable(true),
            Description("The main-base-color of the control. If applied properly, the whole control will be filled with the color.")
        ]
        public virtual Color FillColor
        {
            get { return fillColor; }
            set
            {
                fillColor = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            Description("The border color of the control. If applied properly, the border will decorate the edge of the control.")
        ]
        public virtual Color CustomBorderColor
        {
            get { return customBorderColor; }
            set
            {
                customBorderColor = value;
                Invalidate();
            }
        }

        [
            Browsable(true),
            DefaultValue(typeof(Padding), "0, 0, 0, 0"),
            Description("The thickness of the border. The higher the value, the thicker the border.")
        ]
        public virtual Padding CustomBorderThickness
        {
            get { return customBorderThickness; }
            set
            {
                customBorderThickness = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Color of the ripples, also mixed into fill and border colors while the left button is
        /// down.
        /// </summary>
        [
            Browsable(true),
            DefaultValue(typeof(Color), "Black"),
            Description("The color of the control when pressed down by the mouse.")
        ]
        public virtual Color PressedColor
        {
            get { return pressedColor; }
            set
            {
                pressedColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Amount passed to GraphicsHelper.BlendColor for the pressed tint; zero turns off both that tint
        /// and ripple painting.
        /// </summary>
        [
            Browsable(true),
            DefaultValue(30),
            Description("The visual effect of the pressing event. This property helps animate the pressing event.")
        ]
        public virtual int PressedDepth
        {
            get { return pressedDepth; }
            set
            {
                pressedDepth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Read by OnClick and OnCheckedChanged; changing the mode does not alter Checked.
        /// </summary>
        [
            Browsable(true),
            DefaultValue(ButtonMode.DefaultButton),
            Description("The type of Button. The control can act as a toggle button, radio button, or general button.")
        ]
        public virtual ButtonMode ButtonMode
        {
            get { return buttonMode; }
            set
            {
                buttonMode = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When true, OnPaintBackground copies overlapping siblings that lie behind this control
        /// into its background.
        /// </summary>
        [
            Browsable(true),
            DefaultValue(false),
            Description("If true, the background will allow a transparent color.")
        ]
        public virtual bool UseTransparentBackground
        {
            get { return useTransparentBackground; }
            set
            {
                useTransparentBackground = value;
                Invalidate();
            }
        }

        protected void InitializeAnimationManager()
        {
            // The ripple manager steps slowly with ease-out at 0.03, while the hover and check
            // managers step linearly at 0.07. Every progress event only invalidates, so OnPaint
            // draws each frame from fresh state.
            AnimationManager = new AnimationManager(false)
            {
                Increment = 0.03f,
                AnimationType = AnimationType.EaseOut
            };
            AnimationManager.OnAnimationProgress += AnimationManager_OnAnimationProgress;

            HoveredAnimationManager = new AnimationManager(true)
            {
                Increment = 0.07f,
                AnimationType = AnimationType.Linear
            };
            HoveredAnimationManager.OnAnimationProgress += HoveredAnimationManager_OnAnimationProgress;

            CheckedAnimationManager = new AnimationManager(true)
            {
                Increment = 0.07f,
                AnimationType = AnimationType.Linear
            };
            CheckedAnimationManager.OnAnimationProgress += CheckedAnimationManager_OnAnimationProgress;
        }

        private void CheckedAnimationManager_OnAnimationProgress(object sender) { Invalidate(); }
        private void HoveredAnimationManager_OnAnimationProgress(object sender) { Invalidate(); }
        private void AnimationManager_OnAnimationProgress(object sender) { Invalidate(); }

        private void UncheckOtherRadioButtons()
        {
            // Skipped until the handle exists. Each sibling that implements ICustomButtonControl
            // is unchecked. Clearing a sibling of this type cannot call back into this method for
            // that sibling, because the method acts only when the button is checked.
            if (IsHandleCreated)
            {
                if (isChecked && buttonMode == ButtonMode.RadioButton)
                {
                    foreach (Control control in this.Parent.Controls)
                    {
                        if (control != this && control is ICustomButtonControl)
                        {
                            ICustomButtonControl button = (ICustomButtonControl)control;
                            if (button.Checked)
                                button.Checked = false;
                        }
                    }
                }
            }
        }

        public event EventHandler CheckedChanged;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            // Radio siblings are cleared before CheckedChanged fires, so handlers already see them
            // unchecked. When Animated is on outside design mode, the repaint comes from
            // CheckedAnimationManager progress instead of an Invalidate here.
            if (ButtonMode == ButtonMode.RadioButton && Checked && !DesignMode)
                UncheckOtherRadioButtons();

            if (!Animated || DesignMode)
                Invalidate();

            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        void PaintTransparentBackground(Graphics graphics)
        {
            if (UseTransparentBackground)
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.GammaCorrected;

                Control control = default(Control);

                if (Parent != null)
                {
                    // In a WinForms Controls collection, higher indices lie further back in
                    // z-order, so siblings from GetChildIndex plus one to the end are behind this
                    // control. The loop walks from the rearmost toward this control, so nearer
                    // siblings paint over farther ones.
                    int firstIndex = Parent.Controls.GetChildIndex(this) + 1;

                    for (int index = Parent.Controls.Count - 1; index >= firstIndex; index--)
                    {
                        control = Parent.Controls[index];

                        if (control.Bounds.IntersectsWith(Bounds) & control.Visible)
                        {
                            // Forced to Transparent the first time an overlapping sibling is
                            // found, so later background paints show the parent instead of a solid
                            // color.
                            if (this.BackColor != Color.Transparent)
                                this.BackColor = Color.Transparent;

                            // Each sibling is rendered into a bitmap and drawn after moving the
                            // origin to its position relative to this control; the opposite
                            // translation then restores the origin. Example: a sibling at Left 50
                            // and this control at Left 80 shift the origin by -30. The bitmap is
                            // disposed after every sibling.
                            Bitmap bitmap = new Bitmap(control.Width, control.Height, graphics);

                            control.DrawToBitmap(bitmap, control.ClientRectangle);

                            graphics.TranslateTransform(control.Left - Left, control.Top - Top);

                            graphics.DrawImageUnscaled(bitmap, Point.Empty);
                            graphics.TranslateTransform(Left - control.Left, Top - control.Top);

                            bitmap.Dispose();
                        }
                    }
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // The base paints BackColor, or the parent when transparent, first. Sibling copies go
            // on top, and OnPaint then draws the circle over both.
            base.OnPaintBackground(pevent);

            PaintTransparentBackground(pevent.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Repaints so the focus ring or focus tint appears.
            focusIndicatorDrawn = false;
            Invalidate();

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            focusIndicatorDrawn = false;
            Invalidate();

            // Losing focus also drops hover state, so the button is drawn unhovered until the
            // mouse enters again.
            isMouseInside = false;
            mouseState = MouseState.OUT;
            base.OnLostFocus(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any mouse button marks the pointer as inside and, when Animated, starts a ripple at
            // the press point. Only the left button sets DOWN, which drives the pressed tint.
            focusIndicatorDrawn = false;
            isMouseInside = true;

            Invalidate();

            if (e.Button == MouseButtons.Left)
                mouseState = MouseState.DOWN;

            if (Animated)
                AnimationManager.StartNewAnimation(AnimationDirection.In, e.Location);

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            focusIndicatorDrawn = false;
            // After release the state returns to HOVER if the pointer has not left, else OUT. The
            // hover animation restarts in the matching direction so the tint fades back to hover
            // or default.
            mouseState = (isMouseInside ? MouseState.HOVER : MouseState.OUT);
            
            Invalidate();

            if (Animated)
                HoveredAnimationManager.StartNewAnimation((mouseState == MouseState.HOVER ? AnimationDirection.In : AnimationDirection.Out));

            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            focusIndicatorDrawn = false;

            isMouseInside = true;
            mouseState = MouseState.HOVER;

            if (Animated)
                HoveredAnimationManager.StartNewAnimation(AnimationDirection.In);

            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            focusIndicatorDrawn = false;
            isMouseInside = false;
            mouseState = MouseState.OUT;

            // In design mode the fade-out is skipped, but the state is still reset.
            if (Animated && !DesignMode)
                HoveredAnimationManager.StartNewAnimation(AnimationDirection.Out);

            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            // KeyData includes modifier keys, so only unmodified Space or Enter clicks;
            // Shift+Space does not.
            if (kevent.KeyData == Keys.Space || kevent.KeyData == Keys.Return)
            { 
                PerformClick();
                kevent.Handled = true;
            }
            base.OnKeyDown(kevent);
        }

        protected override void OnClick(EventArgs e)
        {
            // ToogleButton flips Checked. RadioButton only sets it, so clicking a checked radio
            // leaves it checked. A checked button then takes focus, and base.OnClick raises Click
            // after the state change.
            ButtonMode mode = this.buttonMode;

            if (mode == ButtonMode.ToogleButton)
                Checked = !Checked;
            else if (mode == ButtonMode.RadioButton && !Checked)
                Checked = true;

            if (Checked)
                Focus();

            // The form that holds the button takes its DialogResult, as with a standard button.
            Form form = FindForm();
            if (form != null)
                form.DialogResult = DialogResult;
            base.OnClick(e);
        }

        void SetDefaults()
        {
            // Writes backing fields directly, so these defaults trigger no Invalidate or resize.
            // Size 148 by 148 and a 9 pt Segoe UI font go through the properties.
            imageSize = new Size(20, 20);
            tile = true;

            ForeColor = Color.White;
            textAlign = imageAlign = HorizontalAlignment.Center;
            Size = new Size(148, 148);
            textRenderingHint = TextRenderingHint.ClearTypeGridFit;

            ShadowDecoration.Mode = ShadowMode.Circle;
            Font = new Font("Segoe UI", 9f);
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("The focus indicator.")]
        public virtual bool IndicateFocus
        {
            get
            {
                return indicateFocus;
            }
            set
            {
                indicateFocus = value;
                // In design mode the change does not request a repaint.
                if (!this.DesignMode)
                    Invalidate();
            }
        }

        /// <summary>
        /// When true, DrawControl registers the custom and state images with ImageAnimator and
        /// advances their frames on every paint. The frame-changed handlers invalidate, which keeps
        /// the GIF moving.
        /// </summary>
        [DefaultValue(false), Description("Allows animated GIF Image.")]
        public bool AnimatedGIF { get { return animatedGif; } set { animatedGif = value; } }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Custom images of the control.")]
        public virtual ButtonImages CustomImages
        {
            get { return customImages; }
            set
            {
                if (customImages != value)
                {
                    customImages = value;
     
                    if (customImages != null)
                        customImages.Parent = this;
                }
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the cursor is hover the control.")]
        public virtual ButtonState HoverState
        {
            // Colors left as Color.Empty fall back through GetStateColor: fill and border colors
            // to a shifted default, and text color to the default unchanged.
            get { return hoverState; }
            set
            {
                if (hoverState != value)
                {
                    hoverState = value;

                    if (hoverState != null)
                        hoverState.Parent = this;
                }
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the control is in a checked state.")]
        public virtual ButtonState CheckedState
        {
            get { return checkedState; }
            set
            {
                if (checkedState != value)
                {
                    checkedState = value;

                    if (checkedState != null)
                        checkedState.Parent = this;
                }
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual ButtonState DisabledState
        {
            // Its Image and Font fall back to the control's when null. A disabled button without
            // its own image gets a grayed copy of the normal one.
            get { return disabledState; }
            set
            {
                if (disabledState != value)
                {
                    disabledState = value;

                    if (disabledState != null)
                        disabledState.Parent = this;
                }
            }
        }

        /// <summary>
        /// Draws every live ripple onto a bitmap the size of the control, which DrawControl then
        /// uses as a texture clipped to the circle. Alpha is 101 minus progress times 100, and the
        /// diameter is progress times twice the width, centered on the press point. At progress 0.5
        /// on a 148-wide button, the ripple has alpha 51 and diameter 148, so it fades as it grows.
        /// A disabled control gets an empty bitmap.
        /// </summary>
        Bitmap CreateRippleBitmap()
        {
            Bitmap bitmap = new Bitmap(this.Width, this.Height);

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                if (this.Enabled)
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    for (int index = 0; index <= AnimationManager.GetAnimationCount() - 1; index++)
                    {
                        double progress = AnimationManager.GetProgress(index);
                        Point source = AnimationManager.GetSource(index);

                        using (SolidBrush sb = new SolidBrush(Color.FromArgb((int)Math.Round((101 - (progress * 100))), this.PressedColor)))
                        {
                            int size = (int)Math.Round(progress * Width * 2);

                            graphics.FillEllipse(sb, new Rectangle((int)Math.Round(source.X - (float)size / 2), (int)Math.Round(source.Y - (float)size / 2), size, size));
                        }
                    }
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Uses the same ripple geometry and alpha as CreateRippleBitmap, but paints straight onto
        /// the given graphics without clipping to the circle.
        /// </summary>
        private void DrawRipples(Graphics graphics)
        {
            if (Enabled == false)
                return;

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            for (int index = 0; index <= AnimationManager.GetAnimationCount() - 1; index++)
            {
                double progress = AnimationManager.GetProgress(index);
                Point source = AnimationManager.GetSource(index);

                using (SolidBrush sb = new System.Drawing.SolidBrush(Color.FromArgb((int)Math.Round((101 - (progress * 100))), PressedColor)))
                {
                    int size = (int)Math.Round(progress * this.Width * 2);

                    graphics.FillEllipse(sb, new Rectangle((int)Math.Round(source.X - (float)size / 2), (int)Math.Round(source.Y - (float)size / 2), size, size));
                }
            }
        }

        private Guna2CircleButton.DefaultButtonState DefaultState
        {
            // Created on first read and reused after that; it holds no values of its own.
            get
            {
                if (defaultState == null)
                    defaultState = new Guna2CircleButton.DefaultButtonState(this);
 
                return defaultState;
            }
        }

        private void UpdateCurrentState()
        {
            // Disabled wins outright: colors come only from DisabledState, and the method returns
            // before any hover, check, press or focus layer.
            if (!Enabled)
            {
                currentState.BorderColor = DisabledState.BorderColor;
                currentState.CustomBorderColor = DisabledState.CustomBorderColor;
                currentState.FillColor = DisabledState.FillColor;
                currentState.ForeColor = DisabledState.ForeColor;
                currentState.Image = DisabledState.Image == null ? Image : DisabledState.Image;
                currentState.Font = DisabledState.Font == null ? Font : DisabledState.Font;
                return;
            }

            // Layers apply in the order default, hover, checked, pressed, focus. Each starts from
            // the result of the one before, except focus.
            currentState.CustomBorderColor = DefaultState.CustomBorderColor;
            currentState.FillColor = DefaultState.FillColor;
            currentState.ForeColor = DefaultState.ForeColor;
            currentState.BorderColor = DefaultState.BorderColor;
            currentState.Image = DefaultState.Image;
            currentState.Font = DefaultState.Font;

            bool hovered = mouseState == MouseState.HOVER || mouseState == MouseState.DOWN;

            if (Animated)
            {
                // In animated mode the hover blend runs whether or not the pointer is over the
                // button, and the rounded progress decides how far: progress 0.35 passes 35.
                int hoverProgress = (int)Math.Round(HoveredAnimationManager.GetProgress() * 100);

                currentState.CustomBorderColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.CustomBorderColor, GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true));
                currentState.BorderColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.BorderColor, GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true));
                currentState.FillColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.FillColor, GetStateColor(HoverState.FillColor, DefaultState.FillColor, true));
                currentState.ForeColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.ForeColor, GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false));
            }
            else if (hovered)
            {
                currentState.BorderColor = GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true);
                currentState.CustomBorderColor = GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true);
                currentState.FillColor = GetStateColor(HoverState.FillColor, DefaultState.FillColor, true);
                currentState.ForeColor = GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false);
            }

            // Image and font swap without blending; hovered means HOVER or DOWN.
            if (hovered)
            {
                currentState.Image = HoverState.Image != null ? HoverState.Image : DefaultState.Image;
                currentState.Font = HoverState.Font != null ? HoverState.Font : DefaultState.Font;
            }

            if (Animated)
            {
                // The checked blend starts from the hover result and aims at the CheckedState
                // colors. An empty checked color falls back to the hover color, which itself falls
                // back to the default.
                int checkedProgress = (int)Math.Round(CheckedAnimationManager.GetProgress() * 100);

                currentState.FillColor = GraphicsHelper.BlendColor(checkedProgress, currentState.FillColor, GetStateColor(CheckedState.FillColor, GetStateColor(HoverState.FillColor, DefaultState.FillColor, true), true));
                currentState.ForeColor = GraphicsHelper.BlendColor(checkedProgress, currentState.ForeColor, GetStateColor(CheckedState.ForeColor, GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false), false));
                currentState.CustomBorderColor = GraphicsHelper.BlendColor(checkedProgress, currentState.CustomBorderColor, GetStateColor(CheckedState.CustomBorderColor, GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true), true));
                currentState.BorderColor = GraphicsHelper.BlendColor(checkedProgress, currentState.BorderColor, GetStateColor(CheckedState.BorderColor, GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true), true));
            }
            else if (Checked)
            {
                currentState.BorderColor = GetStateColor(CheckedState.BorderColor, GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true), true);
                currentState.CustomBorderColor = GetStateColor(CheckedState.CustomBorderColor, GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true), true);
                currentState.FillColor = GetStateColor(CheckedState.FillColor, GetStateColor(HoverState.FillColor, DefaultState.FillColor, true), true);
                currentState.ForeColor = GetStateColor(CheckedState.ForeColor, GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false), false);
            }

            if (Checked)
            {
                currentState.Image = CheckedState.Image != null ? CheckedState.Image : currentState.Image;
                currentState.Font = CheckedState.Font != null ? CheckedState.Font : currentState.Font;
            }

            // The pressed tint needs the left button down and PressedDepth above zero. It leaves
            // ForeColor untouched.
            if (mouseState == MouseState.DOWN && PressedDepth > 0)
            {
                currentState.FillColor = GraphicsHelper.BlendColor(PressedDepth, currentState.FillColor, PressedColor);
                currentState.CustomBorderColor = GraphicsHelper.BlendColor(PressedDepth, currentState.CustomBorderColor, PressedColor);
                currentState.BorderColor = GraphicsHelper.BlendColor(PressedDepth, currentState.BorderColor, PressedColor);
            }

            // The focus tint starts again from DefaultState colors and discards the hover, checked
            // and pressed colors computed above. With IndicateFocus on, it also shows in the
            // designer when the control is unfocused.
            if (IndicateFocus && (Focused || IsDesignMode))
            {
                currentState.FillColor = GraphicsHelper.BlendColor(20, DefaultState.FillColor, FocusedColor);
                currentState.CustomBorderColor = GraphicsHelper.BlendColor(20, DefaultState.CustomBorderColor, FocusedColor);
                currentState.BorderColor = GraphicsHelper.BlendColor(20, DefaultState.BorderColor, FocusedColor);
            }
        }

        private Color GetStateColor(Color stateColor, Color baseColor, bool autoColor = true)
        {
            // Returns stateColor when it is set. Otherwise returns baseColor itself when autoColor
            // is false, or baseColor passed through GraphicsHelper.BlendByBrightness with black,
            // white and 15 when autoColor is true. Callers pass false only for ForeColor.
            if (stateColor != Color.Empty)
                return stateColor;
            else if (!autoColor)
                return baseColor;
            else
                return GraphicsHelper.BlendByBrightness(baseColor, Color.Black, Color.White, 15);
        }

        void DrawControl(Graphics graphics)
        {
            // Paint order is fill, border, custom border, custom image, state image, text, then
            // ripples, each drawn over the ones before.
            UpdateCurrentState();

            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            circlePath?.Dispose();
            circlePath = new GraphicsPath();
            // Width-1 and Height-1 keep the ellipse's right and bottom edges inside the client
            // area.
            circlePath.AddEllipse(0, 0, Width - 1, Height - 1);
            using (SolidBrush fillBrush = new SolidBrush(currentState.FillColor))
                graphics.FillPath(fillBrush, circlePath);

            // The focus ring replaces the normal border only while the control is focused, enabled
            // and unchecked, with the pointer away.
            bool drawFocus = !isChecked && Enabled && Focused && indicateFocus && mouseState == MouseState.OUT;
            if (drawFocus || borderThickness > 0)
            {
                if (drawFocus)
                {
                    using (SolidBrush borderBrush = new SolidBrush(FocusedColor))
                        GraphicsHelper.DrawCircleBorder(graphics, borderBrush, ClientRectangle, BorderThickness == 0 ? 1 : borderThickness, borderStyle);
                    focusIndicatorDrawn = true;
                }
                else
                {
                    using (SolidBrush borderBrush = new SolidBrush(currentState.BorderColor))
                        GraphicsHelper.DrawCircleBorder(graphics, borderBrush, ClientRectangle, borderThickness, borderStyle);
                }
            }

            GraphicsHelper.DrawCustomBorder(graphics, currentState.CustomBorderColor, ClientRectangle, customBorderThickness);

            // The text rectangle is the whole control shifted by TextOffset. The image rectangle
            // starts at ImageOffset, and alignment is added below.
            Rectangle textRect = new Rectangle(this.textOffset.X, this.textOffset.Y, Width, Height);
            Rectangle imageRect = new Rectangle(this.imageOffset.X, this.imageOffset.Y, this.imageSize.Width, this.imageSize.Height);

            // Custom image choice: CheckedImage when checked and set, otherwise Image. A
            // HoveredImage, when set, wins while the pointer is over the button or pressing it.
            Image customImage = Checked && CustomImages.CheckedImage != null ? CustomImages.CheckedImage : CustomImages.Image;
            if (CustomImages.HoveredImage != null && (mouseState == MouseState.HOVER || mouseState == MouseState.DOWN))
                customImage = CustomImages.HoveredImage;

            if (customImage != null)
            {
                if (AnimatedGIF)
                {
                    ImageAnimator.Animate(customImage, CustomImage_FrameChanged);
                    ImageAnimator.UpdateFrames();
                }

                Rectangle customImageRect = new Rectangle(CustomImages.ImageOffset.X, CustomImages.ImageOffset.Y, this.CustomImages.ImageSize.Width, this.CustomImages.ImageSize.Height);

                switch (GraphicsHelper.RtlTranslateAlignment(RightToLeft, CustomImages.ImageAlign))
                {
                    case HorizontalAlignment.Left:
                        customImageRect.X += 10;
                        customImageRect.Y += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Height, Height);
                        break;

                    case HorizontalAlignment.Center:
                        customImageRect.X += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Width, Width);
                        customImageRect.Y += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Height, Height);
                        break;

                    case HorizontalAlignment.Right:
                        // Right alignment measures from the right edge. With width 148, image
                        // width 20 and offset X 0, X becomes 118, leaving a 10 px margin; a
                        // positive offset X moves the image further left.
                        customImageRect.X = this.Width - (this.CustomImages.ImageSize.Width + customImageRect.X + 10);
                        customImageRect.Y += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Height, Height);
                        break;
                }

                graphics.DrawImage(customImage, customImageRect);
            }

            if (currentState.Image != null)
            {
                if (AnimatedGIF)
                {
                    ImageAnimator.Animate(currentState.Image, Image_FrameChanged);
                    ImageAnimator.UpdateFrames();
                }

                SizeF textSize = graphics.MeasureString(Text, this.Font);
                // A third of image height plus text height, truncated. A 20 px image and about
                // 15.9 px of text give 35 / 3 = 11, so the centered image rises 11 px and the text
                // drops 11 px.
                int tileOffset = (int)(this.ImageSize.Height + textSize.Height) / 3;

                switch (GraphicsHelper.RtlTranslateAlignment(RightToLeft, ImageAlign))
                {
                    case HorizontalAlignment.Left:
                        imageRect.X += 10;
                        imageRect.Y += GraphicsHelper.GetCenterOffset(this.imageSize.Height, Height);
                        // Untiled left alignment pushes the text right by the image width plus 5
                        // px; with tiling the text stays put.
                        if (!tile)
                            textRect.X += this.imageSize.Width + 5;
                        break;

                    case HorizontalAlignment.Center:
                        imageRect.X += GraphicsHelper.GetCenterOffset(this.imageSize.Width, Width);
                        imageRect.Y += GraphicsHelper.GetCenterOffset(this.imageSize.Height, Height);
                        if (tile && Text != string.Empty)
                        {
                            imageRect.Y -= tileOffset;
                            textRect.Y += tileOffset;
                        }
                        break;

                    case HorizontalAlignment.Right:
                        imageRect.X = this.Width - (this.imageSize.Width + imageRect.X + 10);
                        imageRect.Y += GraphicsHelper.GetCenterOffset(this.imageSize.Height, Height);
                        if (!tile)
                            textRect.X -= this.imageSize.Width + 5;
                        break;
                }

                if (!Enabled && DisabledState.Image == null)
                {
                    // A disabled button without its own disabled image gets the current image
                    // resized to the image rectangle and drawn grayed by
                    // ControlPaint.DrawImageDisabled. The temporary bitmap is disposed right
                    // after.
                    Bitmap disabledImage = GraphicsHelper.ResizeImage(currentState.Image, imageRect.Width, imageRect.Height);
                    ControlPaint.DrawImageDisabled(graphics, disabledImage, imageRect.X, imageRect.Y, Color.Black);
                    disabledImage.Dispose();
                }
                else
                {
                    graphics.DrawImage(currentState.Image, imageRect);
                }
            }

            if (Text != string.Empty)
            {
                string text = Text;
                // ToLower and ToUpper use the current culture. The prefix flag passed to DrawText
                // is the opposite of TextFormatNoPrefix, matching ProcessMnemonic.
                if (textTransform == TextTransform.LowerCase)
                    text = this.Text.ToLower();
                else if (textTransform == TextTransform.UpperCase)
                    text = this.Text.ToUpper();

                GraphicsHelper.DrawText(this, graphics, text, currentState.Font, currentState.ForeColor, textRect,
                    GraphicsHelper.ToStringAlignment(GraphicsHelper.RtlTranslateAlignment(RightToLeft, textAlign)), !textFormatNoPrefix, Padding, true);
            }

            // Ripples need Animated, a nonzero PressedDepth and an active ripple animation. The
            // bitmap, used as a texture brush, fills circlePath, so ripples never spill outside
            // the circle.
            if (Animated && PressedDepth != 0 && AnimationManager.IsAnimating())
            {
                using (Bitmap rippleBitmap = CreateRippleBitmap())
                using (var rippleBrush = new TextureBrush(rippleBitmap))
                    graphics.FillPath(rippleBrush, circlePath);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws the control before base.OnPaint, so Paint event handlers draw on top.
            DrawControl(e.Graphics);
            base.OnPaint(e);
        }

        void ICustomButtonControl.Invalidate()
        {
            // Explicit interface member, so code holding the control as ICustomButtonControl can
            // request a repaint.
            Invalidate();
        }

        private void CustomImage_FrameChanged(object sender, EventArgs e)
        {
            // ImageAnimator frame callback; the repaint it requests runs the next UpdateFrames in
            // DrawControl.
            Invalidate();
        }

        private void Image_FrameChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// A live view of the default state: every getter reads the owning control's property and
        /// every setter writes it back, so UpdateCurrentState always sees current values without
        /// copying them.
        /// </summary>
        private class DefaultButtonState : ButtonState
        {
            ICustomButtonControl parent;

            public DefaultButtonState(Guna2CircleButton owner)
            {
                Parent = owner;
            }

            public override ICustomButtonControl Parent
            {
                get { return parent; }
                set { parent = value; }
            }

            public override Color BorderColor
            {
                get { return Parent.BorderColor; }
                set { Parent.BorderColor = value; }
            }

            public override Color CustomBorderColor
            {
                get { return Parent.CustomBorderColor; }
                set { Parent.CustomBorderColor = value; }
            }

            public override Color FillColor
            {
                get { return Parent.FillColor; }
                set { Parent.FillColor = value; }
            }

            public override Color ForeColor
            {
                get { return Parent.ForeColor; }
                set { Parent.ForeColor = value; }
            }

            public override Font Font
            {
                get { return Parent.Font; }
                set { Parent.Font = value; }
            }

            public override Image Image
            {
                get { return Parent.Image; }
                set { Parent.Image = value; }
            }
        }
    }
}
