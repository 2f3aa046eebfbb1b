/*
 * Draws a radio button as a picture, taking its picture, size, offset, rotation and flip from the
 * base settings, then the checked state, then the hover or pressed state, with later ones winning.
 * Mouse and focus handlers update MouseState and isMouseInside and request a repaint, and
 * PaintControl reads that state on the next paint. Setting Checked always runs OnCheckedChanged,
 * which clears every other Guna2ImageRadioButton under the same parent once the handle exists and
 * then raises CheckedChanged. Painting can first copy overlapping sibling controls into the
 * background, and greys the whole result when the control is disabled.
 */
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Interfaces;

using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
using System.ComponentModel;

using Size = System.Drawing.Size;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Control = System.Windows.Forms.Control;
using LicenseManager = System.ComponentModel.LicenseManager;
using LicenseUsageMode = System.ComponentModel.LicenseUsageMode;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// CheckedChanged is the default event, so double-clicking the control in the designer wires a
    /// handler for it.
    /// </summary>
    [ToolboxBitmap(typeof(RadioButton))]
    [ToolboxItem(true), DefaultEvent(nameof(CheckedChanged))]
    [Designer(typeof(Designer.ImageRadioButtonDesigner))]
    [Description("An advanced ImageRadioButton control.")]
    public class Guna2ImageRadioButton : Control, IControl, IImageControl
    {
        private ShadowDecoration shadowDecoration;
        private bool useTransparentBackground;
        private bool indicateFocus;
        private float angle;
        private FlipOrientation flipOrient;
        private ImageControlState hoverState;
        private ImageControlState checkedState;
        private ImageControlState pressedState;
        private Image image;
        private Point imageOffset;
        private bool isChecked;
        /// <summary>
        /// Every mouse and focus handler below resets this to false, and nothing in this class sets
        /// it to true.
        /// </summary>
        internal bool isInAnimation;
        private bool isMouseInside;
        /// <summary>
        /// When false, the mouse handlers still update MouseState but do not request a repaint, so
        /// the new look appears only on the next paint.
        /// </summary>
        internal bool invalidateOnMouse;
        internal bool redrawOnFocusLost;
        /// <summary>
        /// Matches the DefaultValue on ImageSize, so the designer does not serialize an unchanged
        /// 20x20 size.
        /// </summary>
        private Size imageSize = new Size(20, 20);
        /// <summary>
        /// Written only by the mouse and focus handlers. PaintControl reads it to choose between
        /// the hover, pressed and base or checked looks.
        /// </summary>
        protected MouseState MouseState = MouseState.OUT;

        public Guna2ImageRadioButton()
        {
            // UserPaint and AllPaintingInWmPaint route all drawing through OnPaintBackground and
            // OnPaint. SupportsTransparentBackColor permits the Transparent BackColor that
            // PaintTransparentBackground sets, and Selectable lets the control take focus for the focus
            // outline.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Assigning DoubleBuffered after SetStyle lets GraphicsHelper.UseDoubleBuffering decide
            // whether buffering stays on.
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
            shadowDecoration = new ShadowDecoration(this);
            // Each state object gets Parent set to this control, as the property setters below
            // also do when a state is replaced.
            hoverState = new ImageControlState() { Parent = this };
            image = Properties.Resources.RadioButtonUnchecked;
            invalidateOnMouse = true;
            checkedState = new ImageControlState() { Parent = this };
            // Only the checked state starts with its own picture. Hover and pressed start without
            // one, so they fall back through the getters below.
            checkedState.Image = Properties.Resources.RadioButtonChecked;
            pressedState = new ImageControlState() { Parent = this };
            isChecked = false;
            redrawOnFocusLost = true;
            // The control is 24x24 around a 20x20 image, which leaves a small margin around the
            // centred picture.
            Size = new Size(24, 24);
        }

        public event EventHandler CheckedChanged;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            // Siblings are cleared before the repaint and the event, so handlers already see one
            // checked button in the group. Unchecking a sibling re-enters this method on that
            // sibling, but with isChecked false it clears nothing, so the chain stops after one
            // level.
            UncheckSiblings();
            Invalidate();
            if (CheckedChanged != null)
            {
                CheckedChanged(this, EventArgs.Empty);
            }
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
        /// Reads LicenseManager.UsageMode instead of the DesignMode property, which is not yet set
        /// while the constructor runs.
        /// </summary>
        public bool IsDesignMode { get { return (LicenseManager.UsageMode == LicenseUsageMode.Designtime); } }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            set
            {
                // Ignores reassignment of the same instance. A new non-null decoration is
                // re-parented to this control.
                if (shadowDecoration != value)
                {
                    shadowDecoration = value;
                    if (shadowDecoration != null) shadowDecoration.Parent = this;
                }
            }
            get => shadowDecoration;
        }

        [Browsable(true)]
        [Description("If true, the background will allow a transparent color.")]
        [DefaultValue(false)]
        public virtual bool UseTransparentBackground
        {
            get => useTransparentBackground;
            set
            {
                useTransparentBackground = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [Description("The focus indicator.")]
        [DefaultValue(false)]
        public virtual bool IndicateFocus
        {
            get => indicateFocus;
            set
            {
                indicateFocus = value;
                if (!DesignMode) Invalidate();
            }
        }

        [Browsable(true)]
        [Description("Set image rotation from 0 to 360.")]
        [DefaultValue(0)]
        public virtual float ImageRotate
        {
            set
            {
                // Values outside 0 to 360 reset the angle to 0. For example, 400 stores 0, while
                // 90 stores 90 and repaints. This base angle is used only when no checked, hover
                // or pressed state applies.
                if (value != angle)
                {
                    if (value > 360 || value < 0) angle = 0;
                    else
                    {
                        angle = value;
                        Invalidate();
                    }
                }
            }
            get => angle;
        }

        [Browsable(true)]
        [Description("Set the image orientation to flip the image.")]
        [DefaultValue(0)]
        public virtual FlipOrientation ImageFlip
        {
            set
            {
                if (flipOrient != value)
                {
                    flipOrient = value;
                    Invalidate();
                }
            }
            get => flipOrient;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the cursor is hover the control.")]
        public virtual ImageControlState HoverState
        {
            // Replacing a state object re-parents a non-null value to this control. A null value
            // is stored as is.
            set { if (hoverState != value) { hoverState = value; if (value != null) value.Parent = this; } }
            get => hoverState;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the control is in a checked state.")]
        public virtual ImageControlState CheckedState
        {
            set { if (checkedState != value) { checkedState = value; if (value != null) value.Parent = this; } }
            get => checkedState;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The state of the control when pressed.")]
        public virtual ImageControlState PressedState
        {
            set { if (pressedState != value) { pressedState = value; if (value != null) value.Parent = this; } }
            get => pressedState;
        }

        public virtual Image Image
        {
            set { image = value; Invalidate(); }
            get => image;
        }

        [DefaultValue(typeof(Size), "20, 20")]
        [Browsable(true)]
        [Description("The size of the control's image.")]
        public virtual Size ImageSize
        {
            set { imageSize = value; Invalidate(); }
            get => imageSize;
        }

        /// <summary>
        /// Hidden from the property grid but still settable in code. The offset is added to the
        /// centred position in PaintControl.
        /// </summary>
        [Browsable(false)]
        public virtual Point ImageOffset
        {
            set { imageOffset = value; Invalidate(); }
            get => imageOffset;
        }

        [DefaultValue(false)]
        [Browsable(true)]
        [Description("The properties that will be applied when the control is checked.")]
        public virtual bool Checked 
        {
            // Raises OnCheckedChanged on every assignment, even when the value does not change.
            set { isChecked = value;OnCheckedChanged(EventArgs.Empty);}
            get => isChecked;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Marks the pointer as inside so that OnMouseUp can return to the hover look.
            isInAnimation = false;
            isMouseInside = true;
            MouseState = MouseState.DOWN;
            if (invalidateOnMouse) Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            isInAnimation = false;
            // Releasing the button over the control shows hover again. If the pointer left first,
            // OnMouseLeave already cleared isMouseInside, so the look returns to normal.
            MouseState = isMouseInside ? MouseState.HOVER : MouseState.OUT;
            if (invalidateOnMouse) Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            isInAnimation = false;
            isMouseInside = true;
            MouseState = MouseState.HOVER;
            if (invalidateOnMouse) Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            isInAnimation = false;
            isMouseInside = false;
            MouseState = MouseState.OUT;
            if (invalidateOnMouse) Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Losing focus resets the mouse look, so the control does not stay in the hover or pressed
        /// look.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            isInAnimation = false;
            isMouseInside = false;
            MouseState = MouseState.OUT;
            if (redrawOnFocusLost) Invalidate();
            base.OnLostFocus(e);
        }

        private void UncheckSiblings()
        {
            // Does nothing until the window handle exists, and does nothing while this button is
            // unchecked. Only direct children of the same Parent are grouped: buttons in other
            // containers and other control types are left alone.
            if (IsHandleCreated && isChecked)
            {
                foreach (Control control in Parent.Controls)
                {
                    if (control is Guna2ImageRadioButton other)
                    {
                        if (control == this) continue;
                        // Only buttons that are checked are assigned, so unchecked siblings raise
                        // no CheckedChanged.
                        if (other.Checked) other.Checked = false;
                    }
                }
            }
        }

        private void PaintTransparentBackground(Graphics g)
        {
            if (useTransparentBackground)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.GammaCorrected;
                // The rendering quality is set even when there is no parent to copy from.
                if (Parent == null) return;
                // With a Transparent BackColor, base.OnPaintBackground paints the parent's
                // background underneath before the siblings are drawn on top.
                if (BackColor != Color.Transparent) BackColor = Color.Transparent;
                // In a WinForms Controls collection a higher child index lies further back, so the
                // siblings after this index are the ones behind the control.
                int index = Parent.Controls.GetChildIndex(this);

                Control ctrl;
                Rectangle rect;
                // Walks from the back-most sibling up to the one directly behind this control, so
                // nearer controls are drawn over farther ones.
                for (int i = Parent.Controls.Count - 1, lowestIndex = (index + 1); i >= lowestIndex; i--)
                {
                    ctrl = Parent.Controls[i];
                    rect = ctrl.Bounds;
                    if (rect.IntersectsWith(Bounds))
                    {
                        // Hidden siblings are skipped even when their bounds overlap.
                        if (!ctrl.Visible) continue;
                        Bitmap objBmp = new Bitmap(ctrl.Width, ctrl.Height, g);
                        ctrl.DrawToBitmap(objBmp, ctrl.ClientRectangle);
                        // Moves the origin to the sibling's position relative to this control. For
                        // example, a sibling at Left 10 under a button at Left 30 is drawn at x =
                        // -20. The next translate undoes the shift for the following sibling.
                        g.TranslateTransform(ctrl.Left - Left, ctrl.Top - Top);
                        g.DrawImageUnscaled(objBmp, Point.Empty);
                        g.TranslateTransform(Left - ctrl.Left, Top - ctrl.Top);
                        objBmp.Dispose();
                    }
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Runs after the base background so the copied siblings end up above the parent's
            // background.
            PaintTransparentBackground(e.Graphics);
        }

        protected override void OnClick(EventArgs e)
        {
            // Clicking a button that is already checked neither unchecks it nor raises
            // CheckedChanged again.
            if (isChecked == false) Checked = true;
            base.OnClick(e);
        }

        private Image GetHoverImage()
        {
            // A state without its own image falls back to the base Image.
            if (HoverState.Image != null)
            {
                return HoverState.Image;
            }
            return image;
        }

        private Size GetHoverImageSize()
        {
            // A size of 0x0 counts as unset, so a state cannot ask for an empty image size and
            // falls back to ImageSize instead.
            if (HoverState.ImageSize != default)
            {
                return HoverState.ImageSize;
            }
            return imageSize;
        }

        private Point GetHoverImageOffset()
        {
            // An offset of 0,0 counts as unset, so a state cannot ask for 0,0 while the base
            // ImageOffset is non-zero.
            if (HoverState.ImageOffset != default)
            {
                return HoverState.ImageOffset;
            }
            return imageOffset;
        }

        private Image GetPressedImage()
        {
            // Pressed values fall back to hover, and hover in turn falls back to the base values.
            if (PressedState.Image != null)
            {
                return PressedState.Image;
            }
            return GetHoverImage();
        }

        private Size GetPressedImageSize()
        {
            if (PressedState.ImageSize != default)
            {
                return PressedState.ImageSize;
            }
            return GetHoverImageSize();
        }

        private Point GetPressedImageOffset()
        {
            if (PressedState.ImageOffset != default)
            {
                return PressedState.ImageOffset;
            }
            return GetHoverImageOffset();
        }

        private Image GetCheckedImage()
        {
            // Checked values fall back to hover rather than straight to the base values. Hover
            // itself ends at the base values when it is empty.
            if (CheckedState.Image != null)
            {
                return CheckedState.Image;
            }
            return GetHoverImage();
        }

        private Size GetCheckedImageSize()
        {
            if (CheckedState.ImageSize != default)
            {
                return CheckedState.ImageSize;
            }
            return GetHoverImageSize();
        }

        private Point GetCheckedImageOffset()
        {
            if (CheckedState.ImageOffset != default)
            {
                return CheckedState.ImageOffset;
            }
            return GetHoverImageOffset();
        }

        private void PaintControl(Graphics g)
        {
            var state = MouseState;
            Image img = image;
            float angle = this.angle;
            FlipOrientation flip = this.flipOrient;

            Size imgSize = imageSize;
            Point imgOffset = imageOffset;
            // Checked values replace the base values first. The hover or pressed case below then
            // replaces them, so hovering over a checked button shows the hover look. If HoverState
            // has no image, that look is the base, unchecked image.
            if (isChecked)
            {
                // Rotation and flip come straight from the state with no fallback. A state left at
                // 0 draws the image unrotated even when ImageRotate is set.
                angle = CheckedState.ImageRotate;
                flip = CheckedState.ImageFlip;
                img = GetCheckedImage();
                imgOffset = GetCheckedImageOffset();
                imgSize = GetCheckedImageSize();
            }

            switch (state)
            {
                case MouseState.HOVER:
                    angle = HoverState.ImageRotate;
                    flip = HoverState.ImageFlip;
                    img = GetHoverImage();
                    imgOffset = GetHoverImageOffset();
                    imgSize = GetHoverImageSize();
                    break;

                case MouseState.DOWN:
                    angle = PressedState.ImageRotate;
                    flip = PressedState.ImageFlip;
                    img = GetPressedImage();
                    imgSize = GetPressedImageSize();
                    imgOffset = GetPressedImageOffset();
                    break;
            }

            if (img != null)
            {
                var imgRect = new Rectangle(imgOffset.X, imgOffset.Y, imgSize.Width, imgSize.Height);

                // GraphicsHelper.GetCenterOffset of the image size and control size is added to the
                // offset in each direction, so ImageOffset moves the image away from that computed
                // position.
                imgRect.X += GraphicsHelper.GetCenterOffset(imgSize.Width, Width);
                imgRect.Y += GraphicsHelper.GetCenterOffset(imgSize.Height, Height);

                // Flip and rotation are applied by GraphicsHelper.FlipRotateImage before the image
                // is drawn into imgRect.
                using (Image turned = GraphicsHelper.FlipRotateImage(img, flip, angle))
                    g.DrawImage(turned, imgRect);
            }

            // The dotted border is drawn only when IndicateFocus is on and the control has focus.
            // Its colour is derived from BackColor with an intensity of 30.
            if (indicateFocus && Focused)
            {
                Color c = GraphicsHelper.BlendByBrightness(BackColor, Color.Black, Color.White, 30);
                var rect = ClientRectangle;
                using (var brush = new SolidBrush(c))
                    GraphicsHelper.DrawBorder(g, brush, rect, 1, DashStyle.Dot);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // When disabled, the control is rendered into an offscreen bitmap of its own size,
            // which ControlPaint.DrawImageDisabled then draws greyed onto the real surface.
            if (Enabled == false)
            {
                Bitmap objBitmap = new Bitmap(Width, Height);
                Graphics bitmapGraphics = Graphics.FromImage(objBitmap);
                PaintControl(bitmapGraphics);
                ControlPaint.DrawImageDisabled(e.Graphics, objBitmap, 0, 0, Color.White);
                bitmapGraphics.Dispose();
                objBitmap.Dispose();
            }
            else PaintControl(g: e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Explicit implementation, so code that holds only an IImageControl can request a repaint.
        /// </summary>
        void IImageControl.Invalidate() => Invalidate();
    }
}
