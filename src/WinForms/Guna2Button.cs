/*
 * Draws and drives a clickable Windows Forms button whose look is worked out again on every paint
 * from its own colours plus optional hover, checked and disabled overrides. Mouse, focus and
 * keyboard handlers update a shared mouse state. They then either repaint at once or start one of
 * three animation managers, whose progress events trigger the repaints. Each paint runs
 * UpdateStateColors into a scratch state, and DrawButton then draws the shape, border, images,
 * text and an optional click ripple from it. Clicks feed toggle and radio behaviour through
 * Checked, and radio mode unchecks sibling buttons; the transparent-background option copies
 * overlapping siblings behind the button into its background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using Guna.UI2.Designer;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;
using ButtonState = Guna.UI2.WinForms.Suite.ButtonState;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Every look-and-feel setting is a property whose setter usually repaints.
    /// ICustomButtonControl is the contract through which the forwarding normal state and sibling
    /// radio buttons read and set colours, images and Checked on this button.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(Button))]
    [Description("An advanced Button control that supports animations, border styles, radius customizations, etc.")]
    [Designer(typeof(ButtonDesigner))]
    public class Guna2Button : Control, IButtonControl, IControl,
        ICustomButtonControl
    {

        /// <summary>
        /// AnimationManager drives the click ripple, HoveredAnimationManager the blend toward hover
        /// colours and CheckedAnimationManager the blend toward checked colours; all three are
        /// built in InitializeAnimationManager and read during painting.
        /// </summary>
        protected Guna.UI2.Material.Animation.AnimationManager
            AnimationManager, HoveredAnimationManager, CheckedAnimationManager;


        /// <summary>
        /// Checked, the animated mouse handlers and DrawButton all dereference the animation
        /// managers and state objects created here. Each ButtonState receives Parent = this so it
        /// is attached to this button.
        /// </summary>
        public Guna2Button()
        {
            // UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer make OnPaint the only
            // drawing path, with buffered output. Selectable lets the button take focus for
            // keyboard clicks and the focus tint. SupportsTransparentBackColor is required before
            // BackColor can be set to Color.Transparent in FillParentBackground.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse
                | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetDefaults();
            DialogResult = DialogResult.None;
            ResizeRedraw = true;
            ShadowDecoration = new ShadowDecoration(this);
            CustomizableEdges = new CustomizableEdges();
            CustomImages = new ButtonImages() { Parent = this };
            DisabledState = new ButtonState() { Parent = this };
            CheckedState = new ButtonState() { Parent = this };
            HoverState = new ButtonState() { Parent = this };

            // Grey disabled defaults; when Enabled is false, UpdateStateColors copies these
            // colours directly instead of deriving them from the normal ones.
            DisabledState.BorderColor = Color.DarkGray;
            DisabledState.ForeColor = Color.FromArgb(141, 141, 141);
            DisabledState.FillColor = Color.FromArgb(169, 169, 169);

            DisabledState.CustomBorderColor = Color.DarkGray;
            InitializeAnimationManager();
            // Overrides the double-buffer style set above with the shared value from
            // GraphicsHelper.UseDoubleBuffering.
            DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
        }

        /// <summary>
        /// Writes the image size, alignment and rendering hint into backing fields directly, so
        /// their setters and the Invalidate calls inside them do not run. ForeColor, Size and Font
        /// go through the base Control, so SetBoundsCore runs with AutoSize still false.
        /// </summary>
        private void SetDefaults()
        {
            _ImageSize = new Size(20, 20);
            _TextAlign = HorizontalAlignment.Center;
            _ImageAlign = HorizontalAlignment.Center;
            _TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            ForeColor = Color.White;
            Size = new Size(180, 45);
            Font = new Font("Segoe UI", 9f);
        }

        /// <summary>
        /// Alt plus the mnemonic letter clicks through PerformClick, so toggle and radio modes
        /// update exactly as for a mouse click; TextFormatNoPrefix turns this off together with
        /// prefix drawing.
        /// </summary>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessMnemonic(char charCode)
        {
            if (!TextFormatNoPrefix && IsMnemonic(charCode, Text))
            {
                PerformClick();
                return true;
            }
            return base.ProcessMnemonic(charCode);
        }

        /// <summary>
        /// Re-runs SetBoundsCore with the current bounds and BoundsSpecified.Size, so the AutoSize
        /// branch there replaces width and height with the measured preferred size.
        /// </summary>
        private void CheckAutoSize()
        {
            if (AutoSize)
                SetBoundsCore(Left, Top, Width, Height, BoundsSpecified.Size);
        }

        /// <summary>
        /// Measures Text on the private offscreen _MeasureGraphics, so it works before a window handle
        /// exists. Width adds 26 and height adds 10 to the measured text plus Padding; a side image
        /// adds ImageSize.Width, while a tiled image adds ImageSize.Height instead. Example: text
        /// measuring 60.4 by 15.9, zero padding and a 20 by 20 untiled image give 20 + 60 + 26 =
        /// 106 by 15 + 10 = 25.
        /// </summary>
        private Size GetPreferedSize()
        {
            if (Image != null)
            {
                return Tile ? new Size((int)_MeasureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 26,
                        ImageSize.Height + (int)_MeasureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 10)
                    : new Size(ImageSize.Width + (int)_MeasureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 26,
                        (int)_MeasureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 10);
            }
            return new Size((int)_MeasureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 26,
                    (int)_MeasureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 10);
        }

        /// <summary>
        /// proposedSize is ignored; layout engines always receive the size GetPreferedSize measures
        /// from the text, image and padding.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return GetPreferedSize();
        }

        /// <summary>
        /// Width and height are replaced only when AutoSize is on and the request includes a size;
        /// a pure move keeps the size it was given.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (AutoSize && (specified & BoundsSpecified.Size) != 0)
            {
                Size size = GetPreferedSize();
                width = size.Width;
                height = size.Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// Renders the ripple into an offscreen bitmap the size of the control, so DrawButton can
        /// paint it through a TextureBrush clipped to the rounded path. Each running ripple is a
        /// circle centred on its click point; its diameter is progress times twice the width and
        /// its alpha is 101 minus progress times 100. Example: progress 0.25 and Width 180 give
        /// alpha 76 and diameter 90, drawn from the click point minus 45 on both axes. The caller
        /// disposes the returned bitmap; when disabled it comes back empty.
        /// </summary>
        private Bitmap GetAnimatedShape()
        {
            Bitmap output = new Bitmap(Width, Height);
            Graphics graphics = Graphics.FromImage(output);

            try
            {
                if (Enabled)
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    int animationCount = AnimationManager.GetAnimationCount() - 1;

                    for (int i = 0; i <= animationCount; i++)
                    {
                        double progress = AnimationManager.GetProgress(i);
                        var source = AnimationManager.GetSource(i);

                        using (var brush = new SolidBrush(Color.FromArgb((int)Math.Round(101d - (progress * 100d)), PressedColor)))
                        {
                            int size = (int)Math.Round(progress * Width * 2d);
                            graphics.FillEllipse(brush, new Rectangle((int)Math.Round(source.X - size / 2d), (int)Math.Round(source.Y - size / 2d), size, size));
                        }
                    }
                }
            }
            finally
            {
                graphics?.Dispose();
            }

            return output;
        }

        /// <summary>
        /// Draws the same ripple circles as GetAnimatedShape directly on the paint surface;
        /// DrawButton uses this for square buttons, where no path clipping is needed. A disabled
        /// button draws no ripple.
        /// </summary>
        private void DrawAnimatedShape(Graphics graphics)
        {
            if (!Enabled)
            {
                return;
            }

            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            double progress;
            int animationCount = AnimationManager.GetAnimationCount() - 1;

            for (int i = 0; i <= animationCount; i++)
            {
                progress = AnimationManager.GetProgress(i);
                var source = AnimationManager.GetSource(i);

                using (var brush = new SolidBrush(Color.FromArgb((int)Math.Round(101d - (progress * 100d)), PressedColor)))
                {
                    int size = (int)Math.Round(progress * Width * 2d);
                    graphics.FillEllipse(brush, new Rectangle((int)Math.Round(source.X - size / 2d), (int)Math.Round(source.Y - size / 2d), size, size));
                }
            }
        }

        /// <summary>
        /// Returns stateColor when it is set, meaning anything other than Color.Empty. Otherwise it
        /// falls back to baseColor, or, with autoColor, to GraphicsHelper.BlendByBrightness of the base
        /// against black and white with amount 15. ForeColor callers pass false, so an unset hover
        /// or checked text colour keeps the normal text colour rather than a shade.
        /// </summary>
        private Color GetStateColor(Color stateColor, Color baseColor, bool autoColor = true)
        {
            if (stateColor != Color.Empty)
            {
                return stateColor;
            }
            return autoColor ? GraphicsHelper.BlendByBrightness(baseColor, Color.Black, Color.White, 15) : baseColor;
        }

        /// <summary>
        /// Fills _CurrentState with what the current paint uses; DrawButton calls it first and
        /// afterwards reads only _CurrentState. Disabled wins outright. Otherwise animated mode
        /// blends, a static checked button beats hover, and hover beats normal. The focus tint and
        /// pressed darkening are applied last, on top of whichever of these was chosen.
        /// </summary>
        private void UpdateStateColors()
        {
            if (!Enabled)
            {
                _CurrentState.CustomBorderColor = DisabledState.CustomBorderColor;
                _CurrentState.FillColor = DisabledState.FillColor;
                _CurrentState.BorderColor = DisabledState.BorderColor;
                _CurrentState.ForeColor = DisabledState.ForeColor;
                // The disabled image and font fall back to the normal Image and Font when
                // DisabledState leaves them null.
                _CurrentState.Image = DisabledState.Image == null ? Image : DisabledState.Image;
                _CurrentState.Font = DisabledState.Font == null ? Font : DisabledState.Font;
                return;
            }

            // DOWN counts as hovered because a pressed button is under the cursor; this flag picks
            // the hover colours, image and font.
            bool hovered = _MouseState == MouseState.HOVER || _MouseState == MouseState.DOWN;

            // Two-stage blend. Manager progress is scaled to a whole percentage, e.g. 0.436
            // becomes round(43.6) = 44. BlendColor is applied first from the normal colours
            // toward the hover targets by the hover percentage, then from that result toward the
            // checked targets by the checked percentage.
            if (Animated)
            {
                int hoverProgress = (int)Math.Round(HoveredAnimationManager.GetProgress() * 100d);
                int checkedProgress = (int)Math.Round(CheckedAnimationManager.GetProgress() * 100d);

                _CurrentState.CustomBorderColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.CustomBorderColor,
                    GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true));
                _CurrentState.BorderColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.BorderColor,
                    GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true));
                _CurrentState.FillColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.FillColor,
                    GetStateColor(HoverState.FillColor, DefaultState.FillColor, true));
                _CurrentState.ForeColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.ForeColor,
                    GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false));

                // Each checked target falls back to the hover target and then to the normal
                // colour, so a partly configured CheckedState still yields a colour for every
                // part.
                _CurrentState.CustomBorderColor = GraphicsHelper.BlendColor(checkedProgress, _CurrentState.CustomBorderColor,
                    GetStateColor(CheckedState.CustomBorderColor, GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true), true));
                _CurrentState.BorderColor = GraphicsHelper.BlendColor(checkedProgress, _CurrentState.BorderColor,
                    GetStateColor(CheckedState.BorderColor, GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true), true));
                _CurrentState.FillColor = GraphicsHelper.BlendColor(checkedProgress, _CurrentState.FillColor,
                    GetStateColor(CheckedState.FillColor, GetStateColor(HoverState.FillColor, DefaultState.FillColor, true), true));
                _CurrentState.ForeColor = GraphicsHelper.BlendColor(checkedProgress, _CurrentState.ForeColor,
                    GetStateColor(CheckedState.ForeColor, GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false), false));
            }
            else if (_Checked)
            {
                // Without animation a checked button shows its checked colours whether or not the
                // mouse is over it, because this branch comes before the hover test.
                _CurrentState.BorderColor = GetStateColor(CheckedState.BorderColor, GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true), true);
                _CurrentState.CustomBorderColor = GetStateColor(CheckedState.CustomBorderColor, GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true), true);
                _CurrentState.FillColor = GetStateColor(CheckedState.FillColor, GetStateColor(HoverState.FillColor, DefaultState.FillColor, true), true);
                _CurrentState.ForeColor = GetStateColor(CheckedState.ForeColor, GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false), false);
            }
            else if (hovered)
            {
                _CurrentState.ForeColor = GetStateColor(HoverState.ForeColor, DefaultState.ForeColor, false);
                _CurrentState.CustomBorderColor = GetStateColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true);
                _CurrentState.FillColor = GetStateColor(HoverState.FillColor, DefaultState.FillColor, true);
                _CurrentState.BorderColor = GetStateColor(HoverState.BorderColor, DefaultState.BorderColor, true);
            }
            else
            {
                _CurrentState.BorderColor = DefaultState.BorderColor;
                _CurrentState.CustomBorderColor = DefaultState.CustomBorderColor;
                _CurrentState.FillColor = DefaultState.FillColor;
                _CurrentState.ForeColor = DefaultState.ForeColor;
            }

            // Images and fonts are never blended. Hover swaps them in whenever the mouse is over
            // or down, and a checked image or font then overrides the hover one.
            _CurrentState.Image = hovered && HoverState.Image != null ? HoverState.Image : DefaultState.Image;
            _CurrentState.Font = hovered && HoverState.Font != null ? HoverState.Font : DefaultState.Font;
            if (_Checked)
            {
                _CurrentState.Image = CheckedState.Image != null ? CheckedState.Image : _CurrentState.Image;
                _CurrentState.Font = CheckedState.Font != null ? CheckedState.Font : _CurrentState.Font;
            }

            // The focus tint applies only at runtime on a focused, unchecked button with
            // IndicateFocus on and the mouse outside. It restarts from the normal colours at
            // percentage 20 toward FocusedColor, replacing the fill and border values computed
            // above; the text colour is kept.
            if (!IsDesignMode && Focused && _IndicateFocus && !Checked && _MouseState == MouseState.OUT)
            {
                _CurrentState.FillColor = GraphicsHelper.BlendColor(20, DefaultState.FillColor, FocusedColor);
                _CurrentState.CustomBorderColor = GraphicsHelper.BlendColor(20, DefaultState.CustomBorderColor, FocusedColor);
                _CurrentState.BorderColor = GraphicsHelper.BlendColor(20, DefaultState.BorderColor, FocusedColor);
            }

            // Pressed darkening starts from the colour already chosen, so a hovered or checked
            // button darkens from its own colour; PressedDepth of 0 or less skips it. With the
            // default depth, 30 is passed to BlendColor toward PressedColor, which defaults
            // to black.
            if (PressedDepth > 0 && _MouseState == MouseState.DOWN)
            {
                _CurrentState.BorderColor = GraphicsHelper.BlendColor(PressedDepth, _CurrentState.BorderColor, PressedColor);
                _CurrentState.FillColor = GraphicsHelper.BlendColor(PressedDepth, _CurrentState.FillColor, PressedColor);
                _CurrentState.CustomBorderColor = GraphicsHelper.BlendColor(PressedDepth, _CurrentState.CustomBorderColor, PressedColor);
            }
        }

        /// <summary>
        /// Paints every layer in a fixed order: background shape, border, custom border, main
        /// image, custom image, text and finally the ripple, so later layers cover earlier ones.
        /// The rounded path built here is kept in _Path and reused at the end of the same call to
        /// clip the ripple.
        /// </summary>
        private void DrawButton(Graphics graphics)
        {
            UpdateStateColors();

            // Mirrors most of the focus-tint condition in UpdateStateColors, but requires Enabled
            // instead of runtime mode; when true, the border is drawn in FocusedColor instead of
            // the state border colour.
            bool indicateFocus = !_Checked && Enabled && Focused && _IndicateFocus && _MouseState == MouseState.OUT;

            if (_BorderRadius > 0)
            {
                // CreateRoundedPath receives the radius doubled and the client rectangle after
                // GraphicsHelper.DeflateRectangle; CustomizableEdges is passed to both the path and the
                // border calls.
                _Path?.Dispose();
                _Path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(ClientRectangle), _BorderRadius * 2, CustomizableEdges);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (var brush = new SolidBrush(_CurrentState.FillColor)) graphics.FillPath(brush, _Path);

                if (indicateFocus)
                {
                    // With focus indication, a BorderThickness of 0 is raised to 1 when drawing so
                    // the focus border still appears.
                    using (var brush = new SolidBrush(FocusedColor))
                        GraphicsHelper.DrawRoundedBorder(graphics, brush, ClientRectangle, _BorderRadius,
                        _BorderThickness == 0 ? 1 : _BorderThickness, _BorderStyle, CustomizableEdges);
                }
                else
                {
                    using (var brush = new SolidBrush(_CurrentState.BorderColor))
                        GraphicsHelper.DrawRoundedBorder(graphics, brush, ClientRectangle, _BorderRadius,
                        _BorderThickness, _BorderStyle, CustomizableEdges);
                }
            }
            else
            {
                // Square corners: a plain rectangle fill without antialiasing, followed by the
                // straight-edged border helpers.
                graphics.SmoothingMode = SmoothingMode.Default;
                using (var brush = new SolidBrush(_CurrentState.FillColor)) graphics.FillRectangle(brush, ClientRectangle);

                if (indicateFocus)
                {
                    using (var brush = new SolidBrush(FocusedColor))
                        GraphicsHelper.DrawBorder(graphics, brush, ClientRectangle,
                        _BorderThickness == 0 ? 1 : _BorderThickness, _BorderStyle);
                }
                else
                {
                    using (var brush = new SolidBrush(_CurrentState.BorderColor))
                        GraphicsHelper.DrawBorder(graphics, brush, ClientRectangle,
                        _BorderThickness, _BorderStyle);
                }
            }

            // Custom image choice: the normal one first, then CheckedImage when checked, then
            // HoveredImage while the mouse is over or down, so hover wins over checked.
            Image customImage = CustomImages.Image;
            if (Checked && CustomImages.CheckedImage != null)
            {
                customImage = CustomImages.CheckedImage;
            }
            if ((_MouseState == MouseState.HOVER || _MouseState == MouseState.DOWN) && CustomImages.HoveredImage != null)
            {
                customImage = CustomImages.HoveredImage;
            }

            GraphicsHelper.DrawCustomBorder(graphics, _CurrentState.CustomBorderColor, ClientRectangle, CustomBorderThickness, _BorderRadius, CustomizableEdges);

            // The text rectangle starts at TextOffset and spans the full control size; the image
            // placement below may shift it sideways or down.
            Rectangle textRect = new Rectangle(TextOffset.X, TextOffset.Y, Width, Height);

            // GIF frames: the frame-changed handlers are registered once after each
            // _GifAnimationStarted reset, which mouse, focus and Checked changes perform, and every
            // paint advances frames with UpdateFrames. The custom image is registered only when a
            // main image is present.
            if (AnimatedGIF && Enabled)
            {
                if (!_GifAnimationStarted)
                {
                    if (_CurrentState.Image != null)
                    {
                        ImageAnimator.Animate(_CurrentState.Image, new EventHandler(OnImageFrameChanged));
                        if (customImage != null)
                        {
                            ImageAnimator.Animate(customImage, new EventHandler(OnCustomImageFrameChanged));
                        }
                    }
                    _GifAnimationStarted = true;
                }
                ImageAnimator.UpdateFrames();
            }

            if (_CurrentState.Image != null)
            {
                // imageRect starts at ImageOffset and the alignment adds to it; RtlTranslateAlignment
                // receives RightToLeft together with each alignment before it is used.
                Rectangle imageRect = new Rectangle(_ImageOffset.X, _ImageOffset.Y, ImageSize.Width, ImageSize.Height);
                HorizontalAlignment textAlign = GraphicsHelper.RtlTranslateAlignment(RightToLeft, TextAlign);

                switch (GraphicsHelper.RtlTranslateAlignment(RightToLeft, ImageAlign))
                {
                    case HorizontalAlignment.Left:
                        // Left image: text that is also left-aligned moves right by the image
                        // width plus 5 so the two do not overlap; tile mode leaves the text alone.
                        if (!_Tile && textAlign == HorizontalAlignment.Left)
                        {
                            textRect.X += ImageSize.Width + 5;
                        }
                        imageRect.X += 10;
                        imageRect.Y += GraphicsHelper.GetCenterOffset(ImageSize.Height, Height);
                        break;
                    case HorizontalAlignment.Right:
                        if (!_Tile && textAlign == HorizontalAlignment.Right)
                        {
                            textRect.X -= ImageSize.Width + 5;
                        }
                        // Right alignment counts from the right edge. With Width 180, image width
                        // 20 and offset 0, X = 180 - 30 = 150, so a positive ImageOffset.X moves
                        // the image further left.
                        imageRect.X = Width - (ImageSize.Width + imageRect.X + 10);
                        imageRect.Y += GraphicsHelper.GetCenterOffset(ImageSize.Height, Height);
                        break;
                    case HorizontalAlignment.Center:
                        imageRect.X += GraphicsHelper.GetCenterOffset(ImageSize.Width, Width);
                        imageRect.Y += GraphicsHelper.GetCenterOffset(ImageSize.Height, Height);
                        // Tile mode stacks the image above the text: shift = (image height + text
                        // height) / 3, e.g. (20 + 16) / 3 = 12, moving the image up 12 and the
                        // text down 12. Empty text leaves the image centred.
                        if (_Tile)
                        {
                            if (Text != string.Empty)
                            {
                                int shift = (int)(ImageSize.Height + graphics.MeasureString(Text, Font).Height) / 3;
                                imageRect.Y -= shift;
                                textRect.Y += shift;
                            }
                        }
                        else if (TextAlign == HorizontalAlignment.Center)
                        {
                            // Centred side-by-side pair: the image moves left by half the text
                            // width, and the text moves right by half the image width plus
                            // TextOffset.X plus 2. Example: text 60 wide, image 20 and TextOffset
                            // 0 move the image 30 left and the text 12 right. The image shift is
                            // skipped when the text is at least as wide as the control.
                            int textWidth = (int)graphics.MeasureString(Text, Font).Width;
                            if (Width > textWidth)
                            {
                                imageRect.X -= textWidth / 2;
                            }
                            textRect.X += ImageSize.Width / 2 + TextOffset.X + 2;
                        }
                        break;
                }

                // Without a dedicated disabled image, the current image is resized to imageRect
                // and drawn greyed by ControlPaint.DrawImageDisabled; the temporary bitmap is
                // disposed right after drawing.
                if (!Enabled && DisabledState.Image == null)
                {
                    using (Bitmap disabledImage = GraphicsHelper.ResizeImage(_CurrentState.Image, imageRect.Width, imageRect.Height))
                    {
                        ControlPaint.DrawImageDisabled(graphics, disabledImage, imageRect.X, imageRect.Y, Color.Black);
                    }
                }
                else
                {
                    graphics.DrawImage(_CurrentState.Image, imageRect);
                }
            }

            if (customImage != null)
            {
                // Custom images are placed independently of the main image and text, from their
                // own offset, size and alignment, using the same 10-pixel edge margin.
                Rectangle customImageRect = new Rectangle(CustomImages.ImageOffset.X, CustomImages.ImageOffset.Y,
                    CustomImages.ImageSize.Width, CustomImages.ImageSize.Height);

                switch (GraphicsHelper.RtlTranslateAlignment(RightToLeft, CustomImages.ImageAlign))
                {
                    case HorizontalAlignment.Left:
                        customImageRect.X += 10;
                        customImageRect.Y += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Height, Height);
                        break;
                    case HorizontalAlignment.Right:
                        customImageRect.X = Width - (CustomImages.ImageSize.Width + customImageRect.X + 10);
                        customImageRect.Y += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Height, Height);
                        break;
                    case HorizontalAlignment.Center:
                        customImageRect.X += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Width, Width);
                        customImageRect.Y += GraphicsHelper.GetCenterOffset(CustomImages.ImageSize.Height, Height);
                        break;
                }

                graphics.DrawImage(customImage, customImageRect);
            }

            graphics.TextRenderingHint = _TextRenderingHint;

            // The case transform applies only to the drawn copy. Text itself is unchanged, so
            // AutoSize measurement uses the untransformed text.
            string text = Text;
            if (_TextTransform == TextTransform.UpperCase)
            {
                text = Text.ToUpper();
            }
            else if (_TextTransform == TextTransform.LowerCase)
            {
                text = Text.ToLower();
            }

            // Prefix processing is passed as the inverse of TextFormatNoPrefix, matching the
            // mnemonic handling in ProcessMnemonic.
            GraphicsHelper.DrawText(this, graphics, text, _CurrentState.Font, _CurrentState.ForeColor, textRect,
                GraphicsHelper.ToStringAlignment(GraphicsHelper.RtlTranslateAlignment(RightToLeft, TextAlign)), !_TextFormatNoPrefix, Padding, true);

            // The ripple overlay is drawn only while Animated is on, PressedDepth is non-zero and
            // a ripple is running. Rounded buttons paint the ripple bitmap through a TextureBrush
            // filling _Path, so it stays inside the corners; square buttons draw straight onto the
            // surface.
            if (_Animated && _PressedDepth != 0 && AnimationManager.IsAnimating())
            {
                if (_BorderRadius > 0)
                {
                    using (Bitmap shape = GetAnimatedShape())
                    using (TextureBrush brush = new TextureBrush(shape))
                    {
                        graphics.FillPath(brush, _Path);
                    }
                }
                else
                {
                    DrawAnimatedShape(graphics);
                }
            }
        }

        /// <summary>
        /// The button is drawn before base.OnPaint, so Paint event handlers draw on top of it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawButton(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Explicit ICustomButtonControl member that forwards to Control.Invalidate.
        /// </summary>
        void ICustomButtonControl.Invalidate()
        {
            Invalidate();
        }

        /// <summary>
        /// Raised by ImageAnimator when the custom GIF advances; the repaint lets UpdateFrames in
        /// DrawButton show the next frame.
        /// </summary>
        private void OnCustomImageFrameChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Raised by ImageAnimator when the main GIF advances; repainting shows the new frame.
        /// </summary>
        private void OnImageFrameChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Turning this on saves the current BorderRadius in _SavedBorderRadius before
        /// CheckRoundedCorners overwrites it, and turning it off restores the saved value. Setting
        /// true twice keeps the first saved radius, because the save runs only while it is off;
        /// setting false while off keeps the current radius.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the border on the control is rounded off automatically.")]
        public virtual bool AutoRoundedCorners
        {
            get { return _AutoRoundedCorners; }
            set
            {
                if (!_AutoRoundedCorners)
                {
                    _SavedBorderRadius = BorderRadius;
                }

                _AutoRoundedCorners = value;
                if (_AutoRoundedCorners)
                {
                    CheckRoundedCorners();
                }
                else
                {
                    BorderRadius = _SavedBorderRadius;
                }
            }
        }

        /// <summary>
        /// Sets the radius to just under half the shorter side. Example: 180 by 45 gives 45 / 2 - 1
        /// = 21 with integer division. OnResize calls this again, so the radius follows size
        /// changes while the option is on.
        /// </summary>
        private void CheckRoundedCorners()
        {
            if (AutoRoundedCorners)
            {
                if (Width > Height)
                {
                    BorderRadius = (Height / 2) - 1;
                }
                else
                {
                    BorderRadius = (Width / 2) - 1;
                }
            }
        }

        /// <summary>
        /// Read by ProcessMnemonic for Alt shortcuts and passed, inverted, to DrawText for
        /// underline and ampersand handling.
        /// </summary>
        [DefaultValue(false)]
        [Description("Turns off processing of prefix characters. Typically, the ampersand (&amp;) mnemonic-prefix character is interpreted as a directive to underscore the character that follows, and the double-ampersand (&amp;&amp;) mnemonic-prefix characters as a directive to print a single ampersand. By specifying (TextFormatNoPrefix = true), this processing is turned off. For example, an input string of \"A & amp;bc & amp;&amp;d\" with (TextFormatNoPrefix = true) applied would result in output of \"A & amp;bc & amp;&amp;d\"")]
        public virtual bool TextFormatNoPrefix
        {
            get
            {
                return _TextFormatNoPrefix;
            }
            set
            {
                _TextFormatNoPrefix = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Hidden from the property grid, where DefaultAutoSize takes its place. Setting this one
        /// directly does not call CheckAutoSize, so the size changes only on the next SetBoundsCore
        /// call that includes a size.
        /// </summary>
        [Browsable(false)]
        public new bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// Shown as AutoSize in the designer; unlike the hidden property, it resizes immediately
        /// through CheckAutoSize.
        /// </summary>
        [Browsable(true)]
        [DisplayName("AutoSize")]
        [DefaultValue(false)]
        [Description("Enables automatic resizing based.")]
        public virtual bool DefaultAutoSize
        {
            get { return base.AutoSize; }
            set
            {
                base.AutoSize = value;
                CheckAutoSize();
            }
        }

        /// <summary>
        /// Only a real change resizes and repaints; assigning the same string does nothing.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    if (AutoSize)
                    {
                        CheckAutoSize();
                    }
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// True while the designer is creating the control; UpdateStateColors uses it to keep the
        /// focus tint off at design time.
        /// </summary>
        public bool IsDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        /// <summary>
        /// Target colour for the focus tint and the colour of the focus border; the field starts as
        /// Color.Empty.
        /// </summary>
        [Browsable(true)]
        [Description("The focused color.")]
        [DefaultValue(typeof(Color), "")]
        public virtual Color FocusedColor
        {
            get { return _FocusedColor; }
            set
            {
                _FocusedColor = value;
            }
        }

        /// <summary>
        /// Negative values clamp to 0, and 0 selects the square drawing path in DrawButton; the
        /// clamped value is also handed to the shadow decoration.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The curve angle of the control on all angles.")]
        public virtual int BorderRadius
        {
            get { return _BorderRadius; }
            set
            {
                _BorderRadius = value < 0 ? 0 : value;
                ShadowDecoration.BorderRadius = _BorderRadius;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(DashStyle.Solid)]
        [Description("The css-like style of the border. You can customize the border to meet your design needs.")]
        public virtual DashStyle BorderStyle
        {
            get { return _BorderStyle; }
            set
            {
                _BorderStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Normal-state border colour. DefaultButtonState forwards to it, so it is also the base from
        /// which unset hover and checked border colours are shaded.
        /// </summary>
        public virtual Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When focus indication draws the border, a value of 0 is raised to 1.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The border thickness. The higher the value, the thicker the border.")]
        public virtual int BorderThickness
        {
            get { return _BorderThickness; }
            set
            {
                _BorderThickness = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Reassigning attaches the new object to this button through Parent; assigning the
        /// instance already held does nothing.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Shadow property of the control.")]
        public virtual ShadowDecoration ShadowDecoration
        {
            get { return _ShadowDecoration; }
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

        /// <summary>
        /// Normal-state image; the hover, checked and disabled images fall back to it. With
        /// AutoSize on, a change re-measures, because an image adds width or height to the
        /// preferred size.
        /// </summary>
        public virtual Image Image
        {
            get { return _Image; }
            set
            {
                if (_Image != value)
                {
                    _Image = value;
                    if (AutoSize)
                    {
                        CheckAutoSize();
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Used both for drawing and for the preferred size, but a change here does not re-run
        /// AutoSize.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Size), "20, 20")]
        [Description("The size of the control's image.")]
        public virtual Size ImageSize
        {
            get { return _ImageSize; }
            set
            {
                _ImageSize = value;
                Invalidate();
            }
        }

        /// <summary>
        /// A starting point that the alignment logic adds to, not an absolute position; with right
        /// alignment it is subtracted from the right edge instead.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Point), "0, 0")]
        [Description("Setting the position of the control's image.")]
        public virtual Point ImageOffset
        {
            get { return _ImageOffset; }
            set
            {
                _ImageOffset = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Starting corner of the text rectangle; image alignment may shift it further.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Point), "0, 0")]
        [Description("The control's text position.")]
        public virtual Point TextOffset
        {
            get { return _TextOffset; }
            set
            {
                _TextOffset = value;
                Invalidate();
            }
        }


        [Browsable(true)]
        [DefaultValue(HorizontalAlignment.Center)]
        [Description("The control's text alignment.")]
        public virtual HorizontalAlignment TextAlign
        {
            get { return _TextAlign; }
            set
            {
                _TextAlign = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(HorizontalAlignment.Center)]
        [Description("The control's image alignment.")]
        public virtual HorizontalAlignment ImageAlign
        {
            get { return _ImageAlign; }
            set
            {
                _ImageAlign = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(TextRenderingHint.ClearTypeGridFit)]
        [Description("This property allows you to change how text is printed onto the control.")]
        public virtual TextRenderingHint TextRenderingHint
        {
            get { return _TextRenderingHint; }
            set
            {
                _TextRenderingHint = value;
                Invalidate();
            }
        }

        [Browsable(true)]
        [DefaultValue(TextTransform.None)]
        [Description("The control's text-transform property allows you to change the appearance of the text.")]
        public virtual TextTransform TextTransform
        {
            get { return _TextTransform; }
            set
            {
                _TextTransform = value;
                Invalidate();
            }
        }

        /// <summary>
        /// With centre image alignment, stacks the image above the text, and makes the preferred
        /// size taller instead of wider.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, tiles will be applied.")]
        public virtual bool Tile
        {
            get { return _Tile; }
            set
            {
                _Tile = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Read on each paint; frames advance only while the button is enabled.
        /// </summary>
        [DefaultValue(false)]
        [Description("Allows animated GIF Image.")]
        public virtual bool AnimatedGIF { get; set; }

        /// <summary>
        /// Switches the mouse handlers between starting animations and repainting at once, and
        /// UpdateStateColors between blended and fixed colours. The setter does not repaint.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the control will be animated while interacting with the mouse.")]
        public virtual bool Animated
        {
            get { return _Animated; }
            set { _Animated = value; }
        }

        /// <summary>
        /// The checked blend starts in or out only when the value really changes outside the
        /// designer. The value is always stored, GIF registration is reset and OnCheckedChanged
        /// runs, so assigning the same value still raises CheckedChanged.
        /// </summary>
        public virtual bool Checked
        {
            get { return _Checked; }
            set
            {
                if (!DesignMode && value != _Checked)
                {
                    if (value)
                    {
                        CheckedAnimationManager.StartNewAnimation(Guna.UI2.Material.Animation.AnimationDirection.In);
                    }
                    else
                    {
                        CheckedAnimationManager.StartNewAnimation(Guna.UI2.Material.Animation.AnimationDirection.Out);
                    }
                }

                _Checked = value;
                _GifAnimationStarted = false;
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Normal-state fill colour and, through DefaultButtonState, the base for unset hover and
        /// checked fills.
        /// </summary>
        public virtual Color FillColor
        {
            get { return _FillColor; }
            set
            {
                _FillColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Normal-state colour of the per-side custom border drawn by
        /// GraphicsHelper.DrawCustomBorder.
        /// </summary>
        public virtual Color CustomBorderColor
        {
            get { return _CustomBorderColor; }
            set
            {
                _CustomBorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Per-side thickness passed to GraphicsHelper.DrawCustomBorder.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Padding), "0, 0, 0, 0")]
        [Description("The thickness of the border. The higher the value, the thicker the border.")]
        public virtual Padding CustomBorderThickness
        {
            get { return _CustomBorderThickness; }
            set
            {
                _CustomBorderThickness = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Used both as the blend target while the mouse is down and as the ripple colour.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Black")]
        [Description("The color of the control when pressed down by the mouse.")]
        public virtual Color PressedColor
        {
            get { return _PressedColor; }
            set
            {
                _PressedColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Percentage toward PressedColor while the mouse is down; 0 also stops the ripple overlay
        /// from being drawn.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(30)]
        [Description("The visual effect of the pressing event. This property helps animate the pressing event.")]
        public virtual int PressedDepth
        {
            get { return _PressedDepth; }
            set
            {
                _PressedDepth = value;
                Invalidate();
            }
        }


        /// <summary>
        /// Read by OnClick for toggle or radio behaviour and by OnCheckedChanged for unchecking
        /// siblings.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(ButtonMode.DefaultButton)]
        [Description("The type of Button. The control can act as a toggle button, radio button, or general button.")]
        public virtual ButtonMode ButtonMode
        {
            get { return _ButtonMode; }
            set
            {
                _ButtonMode = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When on, FillParentBackground forces BackColor to Transparent and paints the siblings
        /// that overlap this button behind it.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("If true, the background will allow a transparent color.")]
        public virtual bool UseTransparentBackground
        {
            get
            {
                return _UseTransparentBackground;
            }
            set
            {
                _UseTransparentBackground = value;
                Invalidate();
            }
        }
        
        /// <summary>
        /// The ripple manager steps by 0.03 with ease-out; the hover and checked managers step by
        /// 0.07 linearly. Every progress event only invalidates, and the next paint reads progress
        /// from the managers to compute colours and ripple sizes.
        /// </summary>
        protected void InitializeAnimationManager()
        {
            AnimationManager = new Guna.UI2.Material.Animation.AnimationManager(false)
            {
                Increment = 0.03f,
                AnimationType = Guna.UI2.Material.Animation.AnimationType.EaseOut
            };
            AnimationManager.OnAnimationProgress += sender => Invalidate();

            //for hover color event
            HoveredAnimationManager = new Guna.UI2.Material.Animation.AnimationManager(true)
            {
                Increment = 0.07f,
                AnimationType = Guna.UI2.Material.Animation.AnimationType.Linear
            };
            HoveredAnimationManager.OnAnimationProgress += sender => Invalidate();

            //checked state
            CheckedAnimationManager = new Guna.UI2.Material.Animation.AnimationManager(true)
            {
                Increment = 0.07f,
                AnimationType = Guna.UI2.Material.Animation.AnimationType.Linear
            };
            CheckedAnimationManager.OnAnimationProgress += sender => Invalidate();
        }

        /// <summary>
        /// Raised by OnCheckedChanged on every Checked assignment, after any radio siblings have
        /// been unchecked.
        /// </summary>
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Radio-group rule: once a handle exists, every other checked ICustomButtonControl among
        /// the direct parent's Controls is unchecked. A sibling being unchecked raises its own
        /// CheckedChanged but causes no further pass, because it is then not checked.
        /// </summary>
        private void UncheckOtherButtons()
        {
            if (IsHandleCreated)
            {
                if (ButtonMode == ButtonMode.RadioButton && Checked)
                {
                    foreach (Control control in Parent.Controls)
                    {
                        if (control is ICustomButtonControl && control != this)
                        {
                            ICustomButtonControl button = (ICustomButtonControl)control;
                            if (button.Checked)
                                button.Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When animated outside the designer, the repaint comes from CheckedAnimationManager
        /// progress events, so only the other cases invalidate here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (ButtonMode == ButtonMode.RadioButton && Checked)
            {
                UncheckOtherButtons();
            }

            if (!_Animated || DesignMode)
            {
                Invalidate();
            }

            CheckedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reassigning attaches the new edges object through Parent and repaints; assigning the
        /// instance already held does nothing.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("Style the control's border sides.")]
        public virtual CustomizableEdges CustomizableEdges
        {
            get { return _CustomizableEdges; }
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

        /// <summary>
        /// Reassigning attaches the new object through Parent; no repaint follows.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Custom images of the control.")]
        public virtual ButtonImages CustomImages
        {
            get { return _CustomImages; }
            set
            {
                if (_CustomImages != value)
                {
                    _CustomImages = value;
                    if (_CustomImages != null)
                    {
                        _CustomImages.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Hover overrides; unset colours fall back to shades of the normal colours in
        /// UpdateStateColors.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the cursor is hover the control.")]
        public virtual ButtonState HoverState
        {
            get { return _HoverState; }
            set
            {
                if (_HoverState != value)
                {
                    _HoverState = value;
                    if (_HoverState != null)
                    {
                        _HoverState.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Checked overrides, layered over the hover and normal values as described in
        /// UpdateStateColors.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the control is in a checked state.")]
        public virtual ButtonState CheckedState
        {
            get { return _CheckedState; }
            set
            {
                if (_CheckedState != value)
                {
                    _CheckedState = value;
                    if (_CheckedState != null)
                    {
                        _CheckedState.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Used wholesale whenever Enabled is false; its image falls back to a greyed copy of the
        /// current image.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The properties that will be applied when the cursor is in a disabled state.")]
        public virtual ButtonState DisabledState
        {
            get { return _DisabledState; }
            set
            {
                if (_DisabledState != value)
                {
                    _DisabledState = value;
                    if (_DisabledState != null)
                    {
                        _DisabledState.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// The repaint is skipped in the designer.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("The focus indicator.")]
        public virtual bool IndicateFocus
        {
            get { return _IndicateFocus; }
            set
            {
                _IndicateFocus = value;
                if (!DesignMode)
                {
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public DialogResult DialogResult
        {
            get { return _DialogResult; }
            set { _DialogResult = value; }
        }

        public void NotifyDefault(bool value)
        {
        }

        /// <summary>
        /// Goes through OnClick, so toggle and radio changes, focus and the Click event happen
        /// exactly as for a mouse click.
        /// </summary>
        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        /// <summary>
        /// Lazily created view that presents the button's own colours, image and font as a
        /// ButtonState; UpdateStateColors uses it as the normal state.
        /// </summary>
        private DefaultButtonState DefaultState
        {
            get
            {
                if (_DefaultState == null)
                {
                    _DefaultState = new DefaultButtonState(this);
                }
                return _DefaultState;
            }
        }

        /// <summary>
        /// The base background is painted first, then the see-through option draws overlapping
        /// siblings over it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            FillParentBackground(e.Graphics);
        }

        /// <summary>
        /// Controls with a higher child index lie behind this one in the z-order. The loop draws
        /// them from the back-most one up to the one directly beneath. Each visible sibling
        /// overlapping Bounds is captured with DrawToBitmap, drawn after a translate by the
        /// position difference, and the opposite translate then restores the transform. Nothing is
        /// drawn without a parent or with the option off.
        /// </summary>
        private void FillParentBackground(Graphics graphics)
        {
            if (!UseTransparentBackground || Parent == null)
            {
                return;
            }

            // Changing BackColor repaints the control, so it is assigned only when it is not
            // already transparent.
            if (BackColor != Color.Transparent)
            {
                BackColor = Color.Transparent;
            }

            int firstIndex = Parent.Controls.GetChildIndex(this) + 1;

            for (int i = Parent.Controls.Count - 1; i >= firstIndex; i--)
            {
                Control control = Parent.Controls[i];

                if (control.Visible && control.Bounds.IntersectsWith(Bounds))
                {
                    using (var bitmap = new Bitmap(control.Width, control.Height, graphics))
                    {
                        control.DrawToBitmap(bitmap, control.ClientRectangle);
                        graphics.TranslateTransform(control.Left - Left, control.Top - Top);
                        graphics.CompositingQuality = CompositingQuality.GammaCorrected;
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.DrawImageUnscaled(bitmap, Point.Empty);
                        graphics.TranslateTransform(Left - control.Left, Top - control.Top);
                    }
                }
            }
        }

        /// <summary>
        /// Repaints, then works out the automatic radius again for the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
            CheckRoundedCorners();
        }

        /// <summary>
        /// Resetting _GifAnimationStarted makes the next paint register GIF animation again; the
        /// repaint shows the focus tint or border.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            _GifAnimationStarted = false;
            Invalidate();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Also forces the mouse state to OUT, clearing any hover or pressed look even if the
        /// cursor is still over the button.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            _GifAnimationStarted = false;
            _IsMouseOver = false;
            _MouseState = MouseState.OUT;
            Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Any mouse button sets DOWN, but only a left click on an unchecked button starts a ripple
        /// at the cursor. In animated mode the ripple's progress events supply the repaints.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _GifAnimationStarted = false;
            _IsMouseOver = true;
            _MouseState = MouseState.DOWN;

            if (Animated)
            {
                if (e.Button == MouseButtons.Left && !Checked)
                {
                    AnimationManager.StartNewAnimation(Guna.UI2.Material.Animation.AnimationDirection.In, e.Location);
                }
            }
            else
            {
                Invalidate();
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// _IsMouseOver, kept by enter and leave, decides whether releasing returns to HOVER or
        /// OUT; the hover blend then runs in the matching direction unless the button is checked.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _GifAnimationStarted = false;
            _MouseState = _IsMouseOver ? MouseState.HOVER : MouseState.OUT;

            if (Animated)
            {
                if (!DesignMode && !Checked)
                {
                    HoveredAnimationManager.StartNewAnimation(_MouseState == MouseState.HOVER ? Guna.UI2.Material.Animation.AnimationDirection.In : Guna.UI2.Material.Animation.AnimationDirection.Out);
                }
            }
            else
            {
                Invalidate();
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// The hover blend starts only for unchecked buttons; without animation the repaint picks
        /// up the hover colours immediately.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            _GifAnimationStarted = false;
            _IsMouseOver = true;
            _MouseState = MouseState.HOVER;

            if (Animated)
            {
                if (!DesignMode && !Checked)
                {
                    HoveredAnimationManager.StartNewAnimation(Guna.UI2.Material.Animation.AnimationDirection.In);
                }
            }
            else
            {
                Invalidate();
            }

            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Unlike enter, the hover blend runs out even when checked, so a hover that began before
        /// checking can still fade.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            _GifAnimationStarted = false;
            _IsMouseOver = false;
            _MouseState = MouseState.OUT;

            if (Animated)
            {
                if (!DesignMode)
                {
                    HoveredAnimationManager.StartNewAnimation(Guna.UI2.Material.Animation.AnimationDirection.Out);
                }
            }
            else
            {
                Invalidate();
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// KeyData includes modifier keys, so only plain Space or Enter clicks; the key is marked
        /// handled and the base handler still runs.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (kevent.KeyData == Keys.Space | kevent.KeyData == Keys.Return)
            {
                kevent.Handled = true;
                PerformClick();
            }
            base.OnKeyDown(kevent);
        }

        /// <summary>
        /// Radio mode only ever checks, so clicking a checked radio button leaves it checked;
        /// toggle mode flips the value. The state changes first, then focus, then base.OnClick
        /// raises Click, so Click handlers already see the new Checked value.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (_ButtonMode == ButtonMode.RadioButton)
            {
                if (!_Checked)
                {
                    Checked = true;
                }
            }
            else if (_ButtonMode == ButtonMode.ToogleButton)
            {
                Checked = !_Checked;
            }
            Focus();
            // The form that holds the button takes its DialogResult, as with a standard button.
            Form form = FindForm();
            if (form != null)
                form.DialogResult = DialogResult;
            base.OnClick(e);
        }

        /// <summary>
        /// _GifAnimationStarted becomes true once GIF frame handlers are registered in DrawButton;
        /// _IsMouseOver tracks the cursor between enter and leave for OnMouseUp.
        /// </summary>
        private bool _GifAnimationStarted, _IndicateFocus, _AutoRoundedCorners, _TextFormatNoPrefix, _Checked, _IsMouseOver;
        private Color _FocusedColor, _CustomBorderColor;
        private Color _BorderColor = Color.Black;
        private Color _FillColor = ColorPalette.Blue;
        private Color _PressedColor = Color.Black;
        private Image _Image;
        private Size _ImageSize;
        private Point _ImageOffset, _TextOffset;
        /// <summary>
        /// _SavedBorderRadius holds the manually set radius while AutoRoundedCorners overrides it.
        /// </summary>
        private int _BorderRadius, _BorderThickness, _SavedBorderRadius;
        private int _PressedDepth = 30;
        private Padding _CustomBorderThickness = new Padding(0);
        private HorizontalAlignment _TextAlign, _ImageAlign;
        private TextRenderingHint _TextRenderingHint;
        private TextTransform _TextTransform;
        private DashStyle _BorderStyle;
        private ShadowDecoration _ShadowDecoration;
        private bool _Tile, _Animated;
        /// <summary>
        /// Shared by the mouse and focus handlers and by painting; internal, so it is visible to
        /// the rest of the assembly.
        /// </summary>
        internal MouseState _MouseState = MouseState.OUT;
        /// <summary>
        /// Rebuilt only when BorderRadius is above 0; the ripple clip reads it later in the same
        /// paint.
        /// </summary>
        private GraphicsPath _Path;
        private CustomizableEdges _CustomizableEdges;
        private ButtonImages _CustomImages;
        private ButtonState _CheckedState, _DisabledState, _HoverState;
        private DialogResult _DialogResult;
        private ButtonMode _ButtonMode;
        private bool _UseTransparentBackground;
        private DefaultButtonState _DefaultState;
        /// <summary>
        /// Graphics over a 10 by 10 offscreen bitmap, used only to measure text in GetPreferedSize
        /// without needing a window handle.
        /// </summary>
        private Graphics _MeasureGraphics = Graphics.FromImage(new Bitmap(10, 10));
        /// <summary>
        /// Scratch state rewritten by UpdateStateColors on every paint and read by DrawButton; it
        /// has no Parent.
        /// </summary>
        private ButtonState _CurrentState = new ButtonState();

        /// <summary>
        /// ButtonState whose properties read and write the owning button's own properties through
        /// ICustomButtonControl. The normal state therefore always reflects the current values, and
        /// writing to it changes the button itself.
        /// </summary>
        private class DefaultButtonState : ButtonState
        {
            private ICustomButtonControl _Parent;
            public DefaultButtonState(Guna2Button button) {
                Parent = button;
            }
            public DefaultButtonState() {
            }

            /// <summary>
            /// Parent is stored in this class's own field, and every forwarding property below
            /// dereferences it, so it must be set before they are used.
            /// </summary>
            public override ICustomButtonControl Parent { get => _Parent; set => _Parent = value; }
            public override Color BorderColor { get => Parent.BorderColor; set => Parent.BorderColor = value; }
            public override Color CustomBorderColor { get => Parent.CustomBorderColor; set => Parent.CustomBorderColor = value; }
            public override Color FillColor { get => Parent.FillColor; set => Parent.FillColor = value; }
            public override Color ForeColor { get => Parent.ForeColor; set => Parent.ForeColor = value; }
            public override Font Font { get => Parent.Font; set => Parent.Font = value; }
            public override Image Image { get => Parent.Image; set => Parent.Image = value; }
        }
    }
}
