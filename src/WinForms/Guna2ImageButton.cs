/*
 * Draws a single image that changes with mouse, press and checked state, and turns keyboard,
 * mnemonic and API clicks into the base Click event. The mouse and focus handlers keep MouseState
 * at OUT, HOVER or DOWN and invalidate the control, and OnPaint then calls PaintImage. PaintImage
 * starts from the base image settings, then applies the hover state, then the pressed state, then
 * the checked state, so checked wins over everything. A state that leaves an image, size or offset
 * unset falls back to the hover values and then to the base values. When enabled,
 * UseTransparentBackground copies overlapping siblings that sit behind the control into its
 * background, and a disabled control paints off-screen and then draws a greyed copy.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.Designer;
namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Button))]
    [Description("An advanced ImageButton control.")]
    [Designer(typeof(ImageButtonDesigner))]
    public class Guna2ImageButton : Control, IButtonControl, IControl, IImageControl
    {
        private ShadowDecoration _shadowDecoration;
        private bool _useTransparentBackground;
        private bool _animatedGIF;
        private float _imageRotate;
        private FlipOrientation _imageFlip;
        private ImageControlState _hoverState;
        private ImageControlState _checkedState;
        private ImageControlState _pressedState;
        private bool _indicateFocus;
        private Image _image;
        private Size _imageSize;
        private Point _imageOffset;
        private bool _checked;
        private bool _textFormatNoPrefix;
        internal bool _focusIndicated;
        private bool _isMouseInside;
        /// <summary>
        /// Both invalidate flags are set true in the constructor and decide whether mouse or focus
        /// changes trigger a repaint.
        /// </summary>
        internal bool _invalidateOnMouse;
        internal bool _invalidateOnFocus;
        private DialogResult _dialogResult;
        private EventHandler _checkedChanged;

        protected MouseState MouseState = MouseState.OUT;

        public Guna2ImageButton()
        {
            // SupportsTransparentBackColor must be on, because WinForms rejects a Transparent
            // BackColor without it, and PaintTransparentBackground assigns one. Selectable lets
            // the control take focus, so OnKeyDown and the focus border can work.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            _shadowDecoration = new ShadowDecoration(this);
            _pressedState = new ImageControlState() { Parent = this };
            _hoverState = new ImageControlState() { Parent = this };
            _checkedState = new ImageControlState() { Parent = this };

            _imageSize = new Size(64, 64);
            // Every state starts with an explicit 64x64 size, so the size fallback in the
            // Get*ImageSize helpers only applies after a state's size is cleared to 0x0.
            _pressedState.ImageSize = new Size(64, 64);
            _hoverState.ImageSize = new Size(64, 64);
            _checkedState.ImageSize = new Size(64, 64);
            _checked = false;
            MouseState = MouseState.OUT;
            _dialogResult = DialogResult.None;
            _invalidateOnMouse = true;
            _invalidateOnFocus = true;
            Size = new Size(64, 54);
            _image = Properties.Resources.DefaultImage;
        }

        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessMnemonic(char charCode)
        {
            // When prefixes are honoured and charCode matches the ampersand-marked letter in Text,
            // the key is consumed and treated as a click. Otherwise the key passes to the base
            // handler, which lets other controls claim it.
            if (!_textFormatNoPrefix)
                if (IsMnemonic(charCode, Text))
                {
                    PerformClick();
                    return true;
                }
            return base.ProcessMnemonic(charCode);
        }

        public override Font Font
        {
            get => base.Font;
            set => base.Font = value;
        }
        public override string Text
        {
            get => base.Text;
            set => base.Text = value;
        }
        public override Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }
        /// <summary>
        /// Reports design time from LicenseManager, which is separate from the DesignMode property
        /// that IndicateFocus checks.
        /// </summary>
        public virtual bool IsDesignMode =>
            LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            get => _shadowDecoration;
            set
            {
                // A null shadow is accepted and stored. Only a non-null shadow is given this
                // control as its Parent.
                if (_shadowDecoration != value)
                {
                    _shadowDecoration = value;
                    if (_shadowDecoration != null)
                    {
                        _shadowDecoration.Parent = this;
                    }
                }
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get => _useTransparentBackground;
            set
            {
                _useTransparentBackground = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Allows animated GIF Image.")]
        public virtual bool AnimatedGIF
        {
            get => _animatedGIF;
            set => _animatedGIF = value;
        }

        [DefaultValue(0)]
        [Browsable(true)]
        [Description("Set image rotation from 0 to 360.")]
        public virtual float ImageRotate
        {
            get => _imageRotate;
            set
            {
                if (value != _imageRotate)
                {
                    // Values outside 0 to 360 reset the rotation to 0 rather than wrapping: 400
                    // and -90 both become 0, while 360 is kept. The equality check runs first, so
                    // setting 400 while the rotation is already 0 still invalidates.
                    if (value > 360 || value < 0)
                        _imageRotate = 0;
                    else
                        _imageRotate = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(0)]
        [Browsable(true)]
        [Description("Set the image orientation to flip the image.")]
        public virtual FlipOrientation ImageFlip
        {
            get => _imageFlip;
            set
            {
                if (_imageFlip != value)
                {
                    _imageFlip = value;
                    Invalidate();
                }
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the cursor is hover the control.")]
        public virtual ImageControlState HoverState
        {
            get => _hoverState;
            set
            {
                if (_hoverState != value)
                {
                    // The new state object is re-parented to this control. A null state is stored
                    // as is.
                    _hoverState = value;

                    if (_hoverState != null)
                        _hoverState.Parent = this;
                }

            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the control is in a checked state.")]
        public virtual ImageControlState CheckedState
        {
            get => _checkedState;
            set
            {
                if (_checkedState != value)
                {
                    _checkedState = value;
                    if (_checkedState != null)
                        _checkedState.Parent = this;
                }
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The state of the control when pressed.")]
        public virtual ImageControlState PressedState
        {
            get => _pressedState;
            set
            {
                if (_pressedState != value)
                {
                    _pressedState = value;
                    if (_pressedState != null)
                        _pressedState.Parent = this;
                }
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("The focus indicator.")]
        public virtual bool IndicateFocus
        {
            get => _indicateFocus;
            set
            {
                _indicateFocus = value;

                // At design time the flag only changes, with no repaint.
                if (!DesignMode)
                    Invalidate();
            }
        }

        public virtual Image Image
        {
            get => _image;
            set
            {
                _image = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Size), "64, 64")]
        [Description("The size of the control's image.")]
        public virtual Size ImageSize
        {
            get => _imageSize;
            set
            {
                _imageSize = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        public virtual Point ImageOffset
        {
            get => _imageOffset;
            set
            {
                _imageOffset = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("The properties that will be applied when the control is checked.")]
        public virtual bool Checked
        {
            get => _checked;
            set
            {
                // CheckedChanged fires on every assignment, even when the value does not change.
                // Through OnCheckedChanged, every assignment also repaints.
                _checked = value;
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        [DefaultValue(false)]
        [Description("Turns off processing of prefix characters. Typically, the ampersand (&amp;) mnemonic-prefix character is interpreted as a directive to underscore the character that follows, and the double-ampersand (&amp;&amp;) mnemonic-prefix characters as a directive to print a single ampersand. By specifying (TextFormatNoPrefix = true), this processing is turned off. For example, an input string of \"A & amp;bc & amp;&amp;d\" with (TextFormatNoPrefix = true) applied would result in output of \"A & amp;bc & amp;&amp;d\"")]
        public virtual bool TextFormatNoPrefix
        {
            get => _textFormatNoPrefix;
            set
            {
                _textFormatNoPrefix = value;
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _focusIndicated = false;
            // The pointer is marked as inside on press, so OnMouseUp can go back to HOVER. Only
            // OnMouseLeave and OnLostFocus clear this flag.
            _isMouseInside = true;
            MouseState = MouseState.DOWN;
            if (_invalidateOnMouse)
                Invalidate();
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _focusIndicated = false;
            // Releasing returns to HOVER unless the pointer left the control first. In that case
            // it goes to OUT.
            MouseState = _isMouseInside ? MouseState.HOVER : MouseState.OUT;
            if (_invalidateOnMouse)
                Invalidate();
            base.OnMouseUp(e);
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            _focusIndicated = false;
            _isMouseInside = true;
            MouseState = MouseState.HOVER;
            if (_invalidateOnMouse)
                Invalidate();
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            _focusIndicated = false;
            _isMouseInside = false;
            MouseState = MouseState.OUT;
            if (_invalidateOnMouse)
                Invalidate();
            base.OnMouseLeave(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus resets every mouse flag, so the next paint shows the base or checked
            // image instead of a stale pressed image.
            _focusIndicated = false;
            _isMouseInside = false;
            MouseState = MouseState.OUT;
            if (_invalidateOnFocus)
                Invalidate();
            base.OnLostFocus(e);
        }

        private void PaintTransparentBackground(Graphics graphics)
        {
            // Siblings are only copied when the flag is set. Otherwise the background is just what
            // base.OnPaintBackground painted.
            if (_useTransparentBackground)
            {
                // BackColor is forced to Transparent so the control's own colour does not hide the
                // copied siblings. The comparison avoids re-assigning it on every paint.
                if (BackColor != Color.Transparent)
                    BackColor = Color.Transparent;

                if (Parent != null)
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    graphics.CompositingQuality = CompositingQuality.GammaCorrected;

                    // In a WinForms Controls collection, a higher index lies further back in the
                    // z-order, so indexes above this control's are the siblings behind it. The
                    // loop goes from the back-most sibling forward, so nearer siblings are drawn
                    // over farther ones.
                    int index = Parent.Controls.GetChildIndex(this);
                    for (int i = Parent.Controls.Count - 1; i >= index + 1; i--)
                    {
                        Control control = Parent.Controls[i];
                        Rectangle bounds = control.Bounds;
                        if (bounds.IntersectsWith(Bounds) && control.Visible)
                        {
                            // Each overlapping visible sibling is rendered in full into a
                            // temporary bitmap. The bitmap is then drawn at that sibling's
                            // position relative to this control: a sibling at Left 10 with this
                            // control at Left 30 is shifted by -20.
                            Bitmap bitmap = new Bitmap(control.Width, control.Height, graphics);
                            control.DrawToBitmap(bitmap, control.ClientRectangle);
                            graphics.TranslateTransform(control.Left - Left, control.Top - Top);
                            graphics.DrawImageUnscaled(bitmap, Point.Empty);
                            // This undoes the previous translation, so the next sibling, and later
                            // PaintImage, start from untranslated coordinates.
                            graphics.TranslateTransform(Left - control.Left, Top - control.Top);
                            bitmap.Dispose();
                        }
                    }
                }
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Sibling copies are drawn after the base background, so they appear over the parent's
            // background but under the image painted in OnPaint.
            PaintTransparentBackground(e.Graphics);
        }
        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
        }
        /// <summary>
        /// Stored for IButtonControl callers. The control only keeps the value and never reads it.
        /// </summary>
        public DialogResult DialogResult
        {
            get => _dialogResult;
            set => _dialogResult = value;
        }
        /// <summary>
        /// Does nothing, so becoming a form's default button leaves the appearance unchanged.
        /// </summary>
        public void NotifyDefault(bool value)
        {
        }
        /// <summary>
        /// Raises Click directly. Space, Enter and mnemonic keys all go through here.
        /// </summary>
        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        public event EventHandler CheckedChanged
        {
            add
            {
                // This lock-free add loop retries if another thread replaced the delegate between
                // the read and the CompareExchange. It ends only when the exchange saw the same
                // value that was combined.
                EventHandler previous;
                EventHandler current = _checkedChanged;
                do
                {
                    previous = current;
                    var combined = (EventHandler)Delegate.Combine(previous, value);
                    current =
                    Interlocked.CompareExchange(ref _checkedChanged, combined, previous);
                } while (current != previous);
            }

            remove
            {
                EventHandler previous;
                EventHandler current = _checkedChanged;
                do
                {
                    previous = current;
                    var removed = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _checkedChanged, removed, previous);
                } while (current != previous);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            Invalidate();
            _checkedChanged?.Invoke(this, EventArgs.Empty);
        }
        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            // KeyData includes modifiers, so only a plain Space or Enter clicks. Shift+Space and
            // Ctrl+Enter do not match. Handled is set before the base call, so key handlers later
            // in the chain can see the key was consumed.
            if ((kevent.KeyData == Keys.Space) | (kevent.KeyData == Keys.Return))
            {
                PerformClick(); kevent.Handled = true;
            }
            base.OnKeyDown(kevent);
        }

        private Image GetHoverImage()
        {
            if (HoverState.Image != null)
                return HoverState.Image;
            return _image;
        }
        private Size GetHoverImageSize()
        {
            // A 0x0 size counts as unset. For example, if HoverState.ImageSize is 0x0 and
            // ImageSize is 48x48, hovering draws at 48x48.
            if (HoverState.ImageSize != default)
                return HoverState.ImageSize;
            return _imageSize;
        }
        private Point GetHoverImageOffset()
        {
            // An offset of exactly (0,0) counts as unset, so a state cannot use it to cancel a
            // non-zero base offset: a base offset of (5,5) stays in effect.
            if (HoverState.ImageOffset != default)
                return HoverState.ImageOffset;
            return _imageOffset;
        }
        private Image GetPressedImage()
        {
            if (PressedState.Image != null)
                return PressedState.Image;
            // Pressed and checked fall back to the hover value before the base value. So a
            // hover-only image also shows while pressed or checked.
            return GetHoverImage();
        }
        private Size GetPressedImageSize()
        {
            if (PressedState.ImageSize != default)
                return PressedState.ImageSize;
            return GetHoverImageSize();
        }
        private Point GetPressedImageOffset()
        {
            if (PressedState.ImageOffset != default)
                return PressedState.ImageOffset;
            return GetHoverImageOffset();
        }
        private Image GetCheckedImage()
        {
            if (CheckedState.Image != null)
                return CheckedState.Image;
            return GetHoverImage();
        }
        private Size GetCheckedImageSize()
        {
            if (CheckedState.ImageSize != default)
                return CheckedState.ImageSize;
            return GetHoverImageSize();
        }
        private Point GetCheckedImageOffset()
        {
            if (CheckedState.ImageOffset != default)
                return CheckedState.ImageOffset;
            return GetHoverImageOffset();
        }
        private void PaintImage(Graphics graphics)
        {
            Image image = _image;
            MouseState state = MouseState;
            FlipOrientation flip = _imageFlip;
            float rotate = _imageRotate;
            Size size = _imageSize;
            Point offset = _imageOffset;

            // Rotation and flip are taken straight from the state objects with no fallback. A
            // state's rotation and flip therefore always replace the base ImageRotate and
            // ImageFlip whenever that state applies.
            if (state == MouseState.HOVER)
            {
                rotate = HoverState.ImageRotate;
                flip = HoverState.ImageFlip;
                image = GetHoverImage();
                offset = GetHoverImageOffset();
                size = GetHoverImageSize();
            }
            if (state == MouseState.DOWN)
            {
                rotate = PressedState.ImageRotate;
                flip = PressedState.ImageFlip;
                image = GetPressedImage();
                offset = GetPressedImageOffset();
                size = GetPressedImageSize();
            }
            // Checked is applied last and does not depend on MouseState, so a checked control
            // ignores hover and press for the image. Its own image, size and offset still fall
            // back to the hover values.
            if (_checked)
            {
                flip = CheckedState.ImageFlip;
                rotate = CheckedState.ImageRotate;
                image = GetCheckedImage();
                offset = GetCheckedImageOffset();
                size = GetCheckedImageSize();
            }

            if (image != null)
            {
                // The rectangle starts at the chosen offset and then gets centring offsets from
                // GraphicsHelper for each axis. Zero offsets therefore leave the image centred in
                // the control.
                Rectangle rect = new Rectangle(offset.X, offset.Y, size.Width, size.Height);
                rect.X += GraphicsHelper.GetCenterOffset(size.Width, Width);
                rect.Y += GraphicsHelper.GetCenterOffset(size.Height, Height);

                if (AnimatedGIF)
                {
                    // The image is registered with OnFrameChanged so each new frame triggers a
                    // repaint. UpdateFrames moves the image to its current frame before the draw
                    // below.
                    ImageAnimator.Animate(image, new EventHandler(OnFrameChanged));
                    ImageAnimator.UpdateFrames();
                }
                // The flipped and rotated copy from GraphicsHelper is what gets drawn. The source
                // image is never drawn directly.
                using (Image turned = GraphicsHelper.FlipRotateImage(image, flip, rotate))
                    graphics.DrawImage(turned, rect);
            }

            // The dotted one-pixel border is drawn in black or white, whichever BlendByBrightness
            // picks against BackColor. It is drawn on every paint while focused, since each paint
            // covers the whole control; _focusIndicated records that it was drawn.
            if (_indicateFocus && Focused)
            {
                using (var brush = new SolidBrush(GraphicsHelper.BlendByBrightness(BackColor, Color.Black, Color.White, 30)))
                    GraphicsHelper.DrawBorder(graphics, brush, ClientRectangle, 1, DashStyle.Dot);
                _focusIndicated = true;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Enabled)
            {
                PaintImage(e.Graphics);
            }
            else
            {
                // A disabled control paints into a control-sized off-screen bitmap. ControlPaint
                // then draws a greyed copy at the origin, and both objects are disposed when the
                // block ends.
                using (var bitmap = new Bitmap(Width, Height))
                using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
                {
                    PaintImage(bitmapGraphics); ControlPaint.DrawImageDisabled(e.Graphics, bitmap, 0, 0, Color.White);
                }
            }
            base.OnPaint(e);
        }
        /// <summary>
        /// The interface's Invalidate is routed to the control's own repaint.
        /// </summary>
        void IImageControl.Invalidate()
        {
            Invalidate();
        }

        /// <summary>
        /// This is the ImageAnimator callback registered in PaintImage. Each new animation frame
        /// repaints the control, which calls UpdateFrames again.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
    }
}
