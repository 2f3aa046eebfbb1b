/*
 * Implements a tag-like chip that paints its own rounded body, border, text and optional close
 * mark, and removes itself from its parent when a click lands on the close area. Mouse moves
 * record the pointer position and switch to a hand cursor over the close area. OnClick later reads
 * that stored position to decide whether to remove the chip. When AutoSize is on, the size comes
 * from measured text plus padding and close-mark width, and it is routed through SetBoundsCore so
 * every resize path gets the same result. Resizes also recompute the corner radius when
 * AutoRoundedCorners is on. Appearance setters store their value and invalidate, so OnPaint
 * redraws everything from the fields.
 */
namespace Guna.UI2.WinForms;

[System.ComponentModel.Description("An advanced chip control.")]
public class Guna2Chip : System.Windows.Forms.Control, Guna.UI2.WinForms.Interfaces.IControl {
    /// <summary>
    /// Pointer position from the most recent mouse move while IsClosable is true; OnClick and the
    /// hover check read it, so a click is judged by where the mouse last moved, not by the click's
    /// own coordinates.
    /// </summary>
    private System.Drawing.Point _mouseLocation;

    /// <summary>
    /// When true, ampersands are drawn literally and no mnemonic key activates the chip.
    /// </summary>
    private bool _textFormatNoPrefix;

    private Guna.UI2.WinForms.Suite.CustomizableEdges _customizableEdges;

    private bool _autoRoundedCorners;

    /// <summary>
    /// BorderRadius in effect before AutoRoundedCorners was switched on, restored when it is
    /// switched off.
    /// </summary>
    private int _savedBorderRadius;

    private System.Drawing.Drawing2D.DashStyle _borderStyle;

    private Guna.UI2.WinForms.Suite.ShadowDecoration _shadowDecoration;

    private bool _useTransparentBackground;

    private Guna.UI2.WinForms.Enums.TextTransform _textTransform;

    private System.Drawing.Point _textOffset;

    private System.Drawing.Text.TextRenderingHint _textRenderingHint;

    /// <summary>
    /// Alt plus the ampersand-marked letter of Text acts as a click; because OnClick checks the
    /// stored mouse position, a mnemonic also closes the chip if the pointer last rested over the
    /// close area.
    /// </summary>
    [System.Security.Permissions.UIPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
    protected override bool ProcessMnemonic(char charCode) {
        if (_textFormatNoPrefix) {
            return base.ProcessMnemonic(charCode);
        }
        if (System.Windows.Forms.Control.IsMnemonic(charCode, Text)) {
            PerformClick();
            return true;
        }
        return base.ProcessMnemonic(charCode);
    }

    /// <summary>
    /// Routes through OnClick, so the same close-area test and Click event apply as for a mouse
    /// click.
    /// </summary>
    public void PerformClick() {
        OnClick(System.EventArgs.Empty);
    }

    /// <summary>
    /// Places the close mark 2 px inside Padding.Left, or against the right side when RightToLeft
    /// is anything but No. The square's side is also used for height, so a 16 px mark in a 40
    /// px-high chip gets Y = 20 - 8 = 12.
    /// </summary>
    private System.Drawing.Point GetCloseButtonLocation() {
        var size = GetCloseButtonSize();
        if (RightToLeft != System.Windows.Forms.RightToLeft.No) {
            return new System.Drawing.Point(Width - (size.Width + Padding.Right + 2), Height / 2 - size.Width / 2);
        }
        return new System.Drawing.Point(Padding.Left + 2, Height / 2 - size.Width / 2);
    }

    /// <summary>
    /// Measures the close glyph in Marlett at _closeFontSize, adds 6 px and returns a square built
    /// from the measured width; a 10.4 px measurement gives 16 x 16. It runs on every size
    /// calculation, hit test and paint.
    /// </summary>
    private System.Drawing.Size GetCloseButtonSize() {
        using (var graphics = CreateGraphics())
        using (var font = new System.Drawing.Font("Marlett", _closeFontSize)) {
            var measured = graphics.MeasureString("r", font);
            return new System.Drawing.Size((int)measured.Width + 6, (int)measured.Width + 6);
        }
    }

    /// <summary>
    /// Renders the close glyph in ForeColor, centered in a square bitmap shifted one pixel down;
    /// the caller owns and disposes the bitmap.
    /// </summary>
    private System.Drawing.Bitmap CreateCloseButtonImage() {
        var size = GetCloseButtonSize();
        var bitmap = new System.Drawing.Bitmap(size.Width, size.Width);
        using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
        using (var font = new System.Drawing.Font("Marlett", _closeFontSize))
        using (var brush = new System.Drawing.SolidBrush(ForeColor))
        using (var format = new System.Drawing.StringFormat {
            FormatFlags = System.Drawing.StringFormatFlags.NoWrap,
            Alignment = System.Drawing.StringAlignment.Center,
            LineAlignment = System.Drawing.StringAlignment.Center
        }) {
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            graphics.DrawString("r", font, brush, new System.Drawing.Rectangle(0, 1, bitmap.Width, bitmap.Width), format);
        }
        return bitmap;
    }

    /// <summary>
    /// Hidden from the property grid; DefaultAutoSize is shown in its place under the same name.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public new bool AutoSize {
        get => base.AutoSize;
        set => base.AutoSize = value;
    }

    /// <summary>
    /// Designer-visible AutoSize; unlike the plain base setter, turning it on resizes the control
    /// to its preferred size at once.
    /// </summary>
    [System.ComponentModel.DisplayName("AutoSize")]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(false)]
    public virtual bool DefaultAutoSize {
        get => base.AutoSize;
        set {
            base.AutoSize = value;
            UpdateAutoSize();
        }
    }

    /// <summary>
    /// Pushes the current bounds back through SetBoundsCore with Size specified so the override
    /// replaces them with the preferred size; does nothing when AutoSize is off.
    /// </summary>
    private void UpdateAutoSize() {
        if (!AutoSize) {
            return;
        }

        SetBoundsCore(Left, Top, Width, Height, System.Windows.Forms.BoundsSpecified.Size);
    }

    /// <summary>
    /// Width is text width plus horizontal padding plus 30 plus the close-mark side; height is text
    /// height plus vertical padding plus 12. Text measuring 50 x 17 with zero padding and a 16 px
    /// mark gives 96 x 29. The close mark is counted whatever IsClosable is.
    /// </summary>
    private System.Drawing.Size CalculatePreferredSize() {
        return new System.Drawing.Size((int)_measureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 30 + GetCloseButtonSize().Width, (int)_measureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 12);
    }

    /// <summary>
    /// Ignores proposedSize; layout always receives the text-based size.
    /// </summary>
    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize) {
        return CalculatePreferredSize();
    }

    /// <summary>
    /// While AutoSize is on, any request that includes a size gets the preferred size instead, so
    /// manual resizing cannot change it; position-only requests pass through unchanged.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified) {
        if (AutoSize) {
            var preferredSize = CalculatePreferredSize();
            if ((specified & System.Windows.Forms.BoundsSpecified.Size) != 0) {
                width = preferredSize.Width;
                height = preferredSize.Height;
            }
        }

        base.SetBoundsCore(x, y, width, height, specified);
    }

    /// <summary>
    /// Removal happens before base.OnClick, so Click handlers run after the chip has left its
    /// parent; the event still fires for clicks outside the close area.
    /// </summary>
    protected override void OnClick(System.EventArgs e) {
        if (IsClosable && IsOverCloseButton(_mouseLocation)) {
            Parent.Controls.Remove(this);
        }

        base.OnClick(e);
    }

    /// <summary>
    /// The hover test uses the position saved by the previous move and only then stores the new
    /// one, so the cursor change trails the pointer by one event. Leaving the close area restores
    /// the cursor set through Cursor.
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
        if (IsClosable) {
            if (IsOverCloseButton(_mouseLocation)) {
                if (base.Cursor != System.Windows.Forms.Cursors.Hand) {
                    base.Cursor = System.Windows.Forms.Cursors.Hand;
                }
            } else if (base.Cursor != _cursor) {
                base.Cursor = _cursor;
            }

            _mouseLocation = e.Location;
        }

        base.OnMouseMove(e);
    }

    /// <summary>
    /// Hit test along X only: the point is compared with the close mark's right edge, or with its
    /// left edge in right-to-left layout, where the mark sits against the right side.
    /// </summary>
    private bool IsOverCloseButton(System.Drawing.Point point) {
        var location = GetCloseButtonLocation();
        if (RightToLeft == System.Windows.Forms.RightToLeft.No) {
            return point.X < location.X + GetCloseButtonSize().Width;
        }

        return point.X > location.X;
    }

    /// <summary>
    /// Point size of the Marlett font used both to measure and to draw the close mark.
    /// </summary>
    private int _closeFontSize = 8;

    /// <summary>
    /// Off-screen graphics from a small bitmap, kept for text measurement so the preferred size can
    /// be computed without the control's window handle.
    /// </summary>
    private System.Drawing.Graphics _measureGraphics = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(10, 10));

    /// <summary>
    /// Cursor chosen through the Cursor property, restored when the pointer leaves the close area.
    /// </summary>
    private System.Windows.Forms.Cursor _cursor = System.Windows.Forms.Cursors.Default;

    private bool _isClosable = true;

    private System.Drawing.Color _fillColor = ColorPalette.Pink;

    private System.Drawing.Color _borderColor = System.Drawing.Color.FromArgb(170, 51, 110);

    private int _borderThickness = 1;

    private int _borderRadius = 6;

    private System.Windows.Forms.HorizontalAlignment _textAlign = System.Windows.Forms.HorizontalAlignment.Center;

    /// <summary>
    /// Hides Control.Cursor so the chosen cursor is remembered separately from the hand cursor
    /// shown over the close area.
    /// </summary>
    public System.Windows.Forms.Cursor Cursor {
        get => _cursor;
        set {
            _cursor = value;
            base.Cursor = value;
        }
    }

    /// <summary>
    /// _shadowDecoration must exist before AutoRoundedCorners is set, because that path assigns
    /// BorderRadius, whose setter calls ShadowDecoration. Size is set first so auto rounding yields
    /// 40 / 2 - 1 = 19, while the default radius of 6 is saved for later.
    /// </summary>
    public Guna2Chip() {
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.Selectable | System.Windows.Forms.ControlStyles.UserMouse | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        DoubleBuffered = Guna.UI2.WinForms.Helpers.GraphicsHelper.UseDoubleBuffering;
        _shadowDecoration = new Guna.UI2.WinForms.Suite.ShadowDecoration(this);
        _customizableEdges = new Guna.UI2.WinForms.Suite.CustomizableEdges();
        _customizableEdges.Owner = this;
        ForeColor = System.Drawing.Color.White;
        Size = new System.Drawing.Size(130, 40);
        AutoRoundedCorners = true;
        Font = new System.Drawing.Font("Segoe UI", 9.5f);
    }

    /// <summary>
    /// Also read by ProcessMnemonic, and passed inverted to DrawText as the prefix-processing flag.
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("Turns off processing of prefix characters. Typically, the ampersand (&amp;) mnemonic-prefix character is interpreted as a directive to underscore the character that follows, and the double-ampersand (&amp;&amp;) mnemonic-prefix characters as a directive to print a single ampersand. By specifying (TextFormatNoPrefix = true), this processing is turned off. For example, an input string of \"A & amp;bc & amp;&amp;d\" with (TextFormatNoPrefix = true) applied would result in output of \"A & amp;bc & amp;&amp;d\"")]
    public virtual bool TextFormatNoPrefix {
        get => _textFormatNoPrefix;
        set {
            _textFormatNoPrefix = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Affects painting, the hover cursor and click removal; toggling it does not resize the chip.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(true)]
    [System.ComponentModel.Description("If true, the Chip Close button will be displayed.")]
    public virtual bool IsClosable {
        get => _isClosable;
        set {
            _isClosable = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Only a real change re-fits the size and repaints; assigning the same text does nothing.
    /// </summary>
    public override string Text {
        get => base.Text;
        set {
            if (base.Text != value) {
                base.Text = value;
                if (AutoSize) {
                    UpdateAutoSize();
                }

                Invalidate();
            }
        }
    }

    /// <summary>
    /// Null is accepted; a new instance is linked to this chip through Owner before repainting.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    [System.ComponentModel.Description("Style the control's border sides.")]
    public virtual Guna.UI2.WinForms.Suite.CustomizableEdges CustomizableEdges {
        get => _customizableEdges;
        set {
            if (_customizableEdges != value) {
                _customizableEdges = value;
                if (_customizableEdges != null) {
                    _customizableEdges.Owner = this;
                }
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Turning on saves the current radius and derives a new one from the size; turning off
    /// restores the saved radius. The flag is stored last, and setting the same value again returns
    /// early, leaving the saved radius untouched.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("If true, the border on the control is rounded off automatically")]
    public bool AutoRoundedCorners {
        get => _autoRoundedCorners;
        set {
            if (_autoRoundedCorners == value) {
                return;
            }

            if (value) {
                _savedBorderRadius = BorderRadius;
                UpdateRoundedCorners();
            } else {
                BorderRadius = _savedBorderRadius;
            }

            _autoRoundedCorners = value;
        }
    }

    /// <summary>
    /// Keeps the auto radius matched to the new size after every resize.
    /// </summary>
    protected override void OnResize(System.EventArgs e) {
        base.OnResize(e);
        if (_autoRoundedCorners) {
            UpdateRoundedCorners();
        }
    }

    /// <summary>
    /// Radius is half the shorter side minus one, giving fully rounded ends: 130 x 40 gives 19, 30
    /// x 60 gives 14.
    /// </summary>
    private void UpdateRoundedCorners() {
        if (Width > Height) {
            BorderRadius = Height / 2 - 1;
            return;
        }

        BorderRadius = Width / 2 - 1;
    }

    /// <summary>
    /// True only while LicenseManager reports design-time usage.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public virtual bool IsDesignMode => System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid)]
    [System.ComponentModel.Description("The css-like style of the border. You can customize the border to meet your design needs.")]
    public System.Drawing.Drawing2D.DashStyle BorderStyle {
        get => _borderStyle;
        set {
            _borderStyle = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Assigning an instance re-parents it to this chip; no repaint is requested. BorderRadius
    /// needs a non-null value here.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [System.ComponentModel.Description("Shadow property of the control.")]
    public virtual Guna.UI2.WinForms.Suite.ShadowDecoration ShadowDecoration {
        get => _shadowDecoration;
        set {
            if (_shadowDecoration != value) {
                _shadowDecoration = value;
                if (_shadowDecoration != null) {
                    _shadowDecoration.Parent = this;
                }
            }
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "255, 77, 165")]
    [System.ComponentModel.Description("The BackColor that will fill the control.")]
    public virtual System.Drawing.Color FillColor {
        get => _fillColor;
        set {
            _fillColor = value;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "170, 51, 110")]
    [System.ComponentModel.Description("The control's border color.")]
    public virtual System.Drawing.Color BorderColor {
        get => _borderColor;
        set {
            _borderColor = value;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(1)]
    [System.ComponentModel.Description("The border thickness. The higher the value, the thicker the border.")]
    public virtual int BorderThickness {
        get => _borderThickness;
        set {
            _borderThickness = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Forwarded to the shadow so it follows the same curve; zero or less makes OnPaint draw square
    /// corners.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(6)]
    [System.ComponentModel.Description("The curve angle of the control on all angles.")]
    public virtual int BorderRadius {
        get => _borderRadius;
        set {
            _borderRadius = value;
            ShadowDecoration.BorderRadius = _borderRadius;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("If true, the background will allow a transparent color.")]
    public virtual bool UseTransparentBackground {
        get => _useTransparentBackground;
        set {
            _useTransparentBackground = value;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(System.Windows.Forms.HorizontalAlignment.Center)]
    [System.ComponentModel.Description("The control's text alignment.")]
    public virtual System.Windows.Forms.HorizontalAlignment TextAlign {
        get => _textAlign;
        set {
            _textAlign = value;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(Guna.UI2.WinForms.Enums.TextTransform.None)]
    [System.ComponentModel.Description("The control's text-transform property allows you to change the appearance of the text.")]
    public virtual Guna.UI2.WinForms.Enums.TextTransform TextTransform {
        get => _textTransform;
        set {
            _textTransform = value;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(typeof(System.Drawing.Point), "0, 0")]
    [System.ComponentModel.Description("The control's text position.")]
    public virtual System.Drawing.Point TextOffset {
        get => _textOffset;
        set {
            _textOffset = value;
            Invalidate();
        }
    }

    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(System.Drawing.Text.TextRenderingHint.SystemDefault)]
    [System.ComponentModel.Description("This property allows you to change how text is printed onto the control.")]
    public virtual System.Drawing.Text.TextRenderingHint TextRenderingHint {
        get => _textRenderingHint;
        set {
            _textRenderingHint = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Imitates transparency by copying siblings that sit behind this control in the parent's
    /// z-order (higher child indices) and overlap its bounds. Each one is drawn shifted by its
    /// offset from the chip. The loop runs from the back-most sibling forward, so nearer siblings
    /// cover farther ones.
    /// </summary>
    private void PaintTransparentBackground(System.Drawing.Graphics graphics) {
        if (_useTransparentBackground) {
            if (Parent == null) {
                return;
            }

            var first = Parent.Controls.GetChildIndex(this) + 1;
            for (var i = Parent.Controls.Count - 1; i >= first; i--) {
                var control = Parent.Controls[i];
                if (control.Visible && control.Bounds.IntersectsWith(Bounds)) {
                    var bitmap = new System.Drawing.Bitmap(control.Width, control.Height, graphics);
                    control.DrawToBitmap(bitmap, control.ClientRectangle);
                    // Moves the origin to the sibling's position relative to the chip, then undoes
                    // it after drawing.
                    graphics.TranslateTransform(control.Left - Left, control.Top - Top);
                    graphics.DrawImageUnscaled(bitmap, System.Drawing.Point.Empty);
                    graphics.TranslateTransform(Left - control.Left, Top - control.Top);
                    bitmap.Dispose();
                }
            }

            // Forces a transparent BackColor so base background painting shows the parent behind
            // the rounded corners.
            if (BackColor != System.Drawing.Color.Transparent) {
                BackColor = System.Drawing.Color.Transparent;
            }
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.GammaCorrected;
        }
    }

    /// <summary>
    /// Siblings are drawn after the base background and before OnPaint draws the body.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e) {
        base.OnPaintBackground(e);
        PaintTransparentBackground(e.Graphics);
    }

    /// <summary>
    /// Paint order is body fill, border, text, close mark, then base painting.
    /// </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
        var graphics = e.Graphics;
        // Zero or negative radius: plain rectangle fill and rectangular border.
        if (BorderRadius <= 0) {
            using (var brush = new System.Drawing.SolidBrush(FillColor)) graphics.FillRectangle(brush, ClientRectangle);
            using (var brush = new System.Drawing.SolidBrush(BorderColor)) Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawBorder(graphics, brush, ClientRectangle, BorderThickness, _borderStyle);
        } else {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // CreateRoundedPath is given the diameter, hence the doubled radius; checked arithmetic throws
            // OverflowException for very large radii.
            var path = Guna.UI2.WinForms.Helpers.GraphicsHelper.CreateRoundedPath(Guna.UI2.WinForms.Helpers.GraphicsHelper.DeflateRectangle(ClientRectangle), checked(BorderRadius * 2), CustomizableEdges);
            using (var brush = new System.Drawing.SolidBrush(FillColor)) graphics.FillPath(brush, path);
            path.Dispose();
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // With no background image and zero thickness the border is drawn solid; otherwise
            // BorderStyle applies.
            if (BackgroundImage == null && BorderThickness == 0) {
                using (var brush = new System.Drawing.SolidBrush(BorderColor)) Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawRoundedBorder(graphics, brush, ClientRectangle, BorderRadius, BorderThickness, System.Drawing.Drawing2D.DashStyle.Solid, CustomizableEdges);
            } else {
                using (var brush = new System.Drawing.SolidBrush(BorderColor)) Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawRoundedBorder(graphics, brush, ClientRectangle, BorderRadius, BorderThickness, BorderStyle, CustomizableEdges);
            }
        }

        // The text box spans the whole control shifted by TextOffset; when alignment maps to
        // Right, the X offset is added once more, so an X of 5 becomes 10.
        var textRect = new System.Drawing.Rectangle(_textOffset.X, _textOffset.Y, Width, Height);
        if (Guna.UI2.WinForms.Helpers.GraphicsHelper.RtlTranslateAlignment(RightToLeft, _textAlign) == System.Windows.Forms.HorizontalAlignment.Right) {
            textRect.X += _textOffset.X;
        }

        // Case conversion uses the current culture and affects drawing only; Text keeps its
        // original casing.
        var text = Text;
        if (_textTransform == Guna.UI2.WinForms.Enums.TextTransform.UpperCase) {
            text = Text.ToUpper();
        } else if (_textTransform == Guna.UI2.WinForms.Enums.TextTransform.LowerCase) {
            text = Text.ToLower();
        }

        graphics.TextRenderingHint = _textRenderingHint;
        // Prefix processing stays on unless TextFormatNoPrefix is set, matching ProcessMnemonic.
        Guna.UI2.WinForms.Helpers.GraphicsHelper.DrawText(this, graphics, text, Font, ForeColor, textRect, Guna.UI2.WinForms.Helpers.GraphicsHelper.ToStringAlignment(Guna.UI2.WinForms.Helpers.GraphicsHelper.RtlTranslateAlignment(RightToLeft, _textAlign)), !_textFormatNoPrefix, Padding, false);

        // The close mark is drawn last so it sits above the text, and the bitmap is rebuilt on
        // each paint so it follows ForeColor.
        if (IsClosable) {
            var bitmap = CreateCloseButtonImage();
            graphics.DrawImage(bitmap, GetCloseButtonLocation());
            bitmap.Dispose();
        }

        // Raises Paint, letting handlers draw over the finished chip.
        base.OnPaint(e);
    }
}
