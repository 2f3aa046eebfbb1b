/*
 * Draws and drives a clickable control whose face is a two-colour gradient, with its colours, font
 * and image chosen on each paint from the default, hover, checked, disabled and focus settings.
 * Mouse, keyboard and focus handlers record the pointer in mouseState and isMouseInside, start
 * hover, checked or press animations, and request repaints. OnPaint then calls DrawButton, which
 * first resolves the colours into currentState through UpdateCurrentState and then paints the
 * fill, borders, images, text and ripples in that order. In radio mode, checking one control
 * clears the other checked siblings that share its parent. With AutoSize on, the size is computed
 * from the measured text, the image and the Padding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms;
using Guna.UI2.Designer;
using Guna.UI2.Material.Animation;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;

namespace Guna.UI2.WinForms
{
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof (Button))]
  [Description("An advanced button control that supports a gradient background.")]
  [Designer(typeof (GradientButtonDesigner))]
  public class Guna2GradientButton : Control, IButtonControl, IControl, ICustomButtonControl
  {
    /// <summary>
    /// Cleared by every mouse, focus and checked change so that the next paint registers the image
    /// currently in use with ImageAnimator again; set back to true once DrawButton has registered
    /// it.
    /// </summary>
    private bool gifAnimationStarted;
    private DialogResult dialogResult;
    /// <summary>
    /// Holds the BorderRadius in force when AutoRoundedCorners was last switched from false to
    /// true, so the radius can be put back when the option is turned off.
    /// </summary>
    private int savedBorderRadius;
    private bool autoRoundedCorners;
    private bool textFormatNoPrefix;
    private Color focusedColor;
    private int borderRadius;
    private DashStyle borderStyle;
    private int borderThickness;
    private ShadowDecoration shadowDecoration;
    private Image image;
    private Size imageSize;
    private Point imageOffset;
    private Point textOffset;
    private HorizontalAlignment textAlign;
    private HorizontalAlignment imageAlign;
    private TextRenderingHint textRenderingHint;
    private TextTransform textTransform;
    private bool tile;
    private bool animated;
    private bool isChecked;
    private Color customBorderColor;
    private ButtonMode buttonMode;
    private bool useTransparentBackground;
    /// <summary>
    /// AnimationManager drives the press ripples, HoveredAnimationManager the fade between the
    /// default and hover colours, and CheckedAnimationManager the fade towards the checked colours;
    /// each progress callback only calls Invalidate.
    /// </summary>
    protected AnimationManager AnimationManager;
    protected AnimationManager HoveredAnimationManager;
    protected AnimationManager CheckedAnimationManager;
    /// <summary>
    /// Set true on mouse down and mouse enter, false on leave and lost focus; OnMouseUp uses it to
    /// pick HOVER or OUT as the state after a release.
    /// </summary>
    private bool isMouseInside;
    /// <summary>
    /// Vertical shift written by DrawButton in Tile layout: the image moves up by this amount and
    /// the text moves down by it.
    /// </summary>
    private int tileOffset;
    /// <summary>
    /// Rebuilt on every paint when BorderRadius is above zero, and reused in the same paint to clip
    /// the ripple overlay to the rounded outline.
    /// </summary>
    private GraphicsPath borderPath;
    private CustomizableEdges customizableEdges;
    private bool animatedGIF;
    private bool indicateFocus;
    private ButtonImages customImages;
    private GradientButtonState hoverState;
    private GradientButtonState checkedState;
    private GradientButtonState disabledState;
    private LinearGradientMode gradientMode;
    private ButtonDefaultState defaultState;
    /// <summary>
    /// Off-screen graphics from a 10 by 10 bitmap, used to measure the text for the preferred size
    /// even before the control has a handle or is being painted.
    /// </summary>
    private Graphics measureGraphics = Graphics.FromImage(new Bitmap(10, 10));
    private Color borderColor = Color.Black;
    private Color fillColor = ColorPalette.Blue;
    private Padding customBorderThickness = new Padding(0);
    private Color pressedColor = Color.Black;
    private int pressedDepth = 30;
    /// <summary>
    /// Pointer state (OUT, HOVER or DOWN) read by UpdateCurrentState and DrawButton to choose
    /// hover, pressed and focus looks.
    /// </summary>
    internal MouseState mouseState = MouseState.OUT;
    private Color fillColor2 = ColorPalette.Pink;
    /// <summary>
    /// Scratch state object that UpdateCurrentState overwrites on every paint with the resolved
    /// colours, font and image, which DrawButton then reads.
    /// </summary>
    private GradientButtonState currentState = new GradientButtonState();

    /// <summary>
    /// The animation managers are created before anything else, and the state objects before
    /// InitializeDefaults, because setting Font and Size there can raise events that lead to
    /// painting.
    /// </summary>
    public Guna2GradientButton()
    {
      InitializeAnimationManager();
      SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      DoubleBuffered = GraphicsHelper.UseDoubleBuffering;
      shadowDecoration = new ShadowDecoration(this);
      customImages = new ButtonImages();
      customImages.Parent = this;
      checkedState = new GradientButtonState();
      checkedState.Parent = this;
      hoverState = new GradientButtonState();
      hoverState.Parent = this;
      disabledState = new GradientButtonState();
      disabledState.Parent = this;
      // The disabled look starts as grey fills and borders, so a disabled control shows greys
      // unless DisabledState is changed.
      disabledState.CustomBorderColor = Color.DarkGray;
      disabledState.BorderColor = Color.DarkGray;
      disabledState.ForeColor = Color.FromArgb(141, 141, 141);
      disabledState.FillColor = Color.FromArgb(169, 169, 169);
      disabledState.FillColor2 = Color.FromArgb(169, 169, 169);
      customizableEdges = new CustomizableEdges();
      customizableEdges.Owner = this;
      dialogResult = DialogResult.None;
      // Runs after the state objects exist; it sets the image size, alignments, white fore colour,
      // the font and a 180 by 45 size through the normal setters.
      InitializeDefaults();
      ResizeRedraw = true;
    }

    [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
    protected override bool ProcessMnemonic(char charCode)
    {
      // Alt plus the character marked with an ampersand in Text clicks the control, unless
      // TextFormatNoPrefix switches ampersand handling off; in that case the base handling runs
      // instead.
      if (!textFormatNoPrefix && IsMnemonic(charCode, Text))
      {
        PerformClick();
        return true;
      }
      return base.ProcessMnemonic(charCode);
    }

    private void UpdateAutoSize()
    {
      // Passes the current bounds back through SetBoundsCore with the Size flag set, so that
      // override replaces width and height with the computed preferred size.
      if (!AutoSize)
        return;
      SetBoundsCore(Left, Top, Width, Height, BoundsSpecified.Size);
    }

    /// <summary>
    /// Width is the measured text width plus the horizontal Padding plus 26, and height is the text
    /// height plus the vertical Padding plus 10; for example a 40 by 15 text with zero Padding and
    /// no Image gives 66 by 25.
    /// </summary>
    private Size CalculatePreferredSize()
    {
      if (Image == null)
        return new Size((int) measureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 26, (int) measureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 10);
      // In Tile layout the image is stacked above the text, so only the image height is added, to
      // the height.
      if (Tile)
        return new Size((int) measureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 26, ImageSize.Height + (int) measureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 10);
      // Otherwise the image sits beside the text, so its width is added to the width and the
      // height is the text height alone.
      return new Size(ImageSize.Width + (int) measureGraphics.MeasureString(Text, Font).Width + Padding.Left + Padding.Right + 26, (int) measureGraphics.MeasureString(Text, Font).Height + Padding.Top + Padding.Bottom + 10);
    }

    public override Size GetPreferredSize(Size proposedSize) => CalculatePreferredSize();

    /// <summary>
    /// While AutoSize is on, any resize request that includes the size is replaced by the computed
    /// preferred size, so the control cannot be resized by hand; location changes pass through
    /// unchanged.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      if (AutoSize && (specified & BoundsSpecified.Size) != 0)
      {
        Size preferredSize = CalculatePreferredSize();
        width = preferredSize.Width;
        height = preferredSize.Height;
      }
      base.SetBoundsCore(x, y, width, height, specified);
    }

    public DialogResult DialogResult
    {
      get => dialogResult;
      set => dialogResult = value;
    }

    public void NotifyDefault(bool value)
    {
    }

    /// <summary>
    /// Goes through OnClick, so ButtonMode toggling or radio checking and the Click event happen
    /// exactly as for a mouse click.
    /// </summary>
    public void PerformClick() => OnClick(EventArgs.Empty);

    [Browsable(true)]
    [Description("If true, the border on the control is rounded off automatically.")]
    [DefaultValue(false)]
    public virtual bool AutoRoundedCorners
    {
      get => autoRoundedCorners;
      set
      {
        // The radius is saved only while the option is off, so setting true again does not
        // overwrite the saved value with the automatic radius.
        if (!autoRoundedCorners)
          savedBorderRadius = BorderRadius;
        autoRoundedCorners = value;
        if (autoRoundedCorners)
          UpdateAutoRoundedCorners();
        else
          BorderRadius = savedBorderRadius;
      }
    }

    private void UpdateAutoRoundedCorners()
    {
      if (!autoRoundedCorners)
        return;
      // Uses half the shorter side minus one, giving a pill shape; for the default 180 by 45 size
      // the radius is 45 / 2 - 1 = 21. OnResize calls this again so the radius follows the size.
      BorderRadius = Width <= Height ? Width / 2 - 1 : Height / 2 - 1;
    }

    [Description("Turns off processing of prefix characters. Typically, the ampersand (&amp;) mnemonic-prefix character is interpreted as a directive to underscore the character that follows, and the double-ampersand (&amp;&amp;) mnemonic-prefix characters as a directive to print a single ampersand. By specifying (TextFormatNoPrefix = true), this processing is turned off. For example, an input string of \"A & amp;bc & amp;&amp;d\" with (TextFormatNoPrefix = true) applied would result in output of \"A & amp;bc & amp;&amp;d\"")]
    [DefaultValue(false)]
    public virtual bool TextFormatNoPrefix
    {
      get => textFormatNoPrefix;
      set
      {
        textFormatNoPrefix = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Hidden from the property grid; the designer shows DefaultAutoSize under the name AutoSize
    /// instead, and that setter also re-applies the size.
    /// </summary>
    [Browsable(false)]
    public new bool AutoSize
    {
      get => base.AutoSize;
      set => base.AutoSize = value;
    }

    /// <summary>
    /// Unlike the hidden AutoSize, setting this immediately recomputes the bounds through
    /// UpdateAutoSize.
    /// </summary>
    [Browsable(true)]
    [DisplayName("AutoSize")]
    [DefaultValue(false)]
    [Description("Enables automatic resizing based.")]
    public virtual bool DefaultAutoSize
    {
      get => base.AutoSize;
      set
      {
        base.AutoSize = value;
        UpdateAutoSize();
      }
    }

    public override string Text
    {
      get => base.Text;
      set
      {
        // Assigning the same text does nothing, which avoids a needless resize and repaint.
        if (base.Text == value)
          return;
        base.Text = value;
        if (AutoSize)
          UpdateAutoSize();
        Invalidate();
      }
    }

    /// <summary>
    /// Reads the license manager's usage mode rather than the DesignMode property, so it also works
    /// before the control is sited; UpdateCurrentState uses it to skip animated colour blending at
    /// design time.
    /// </summary>
    public bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;

    [Browsable(true)]
    [Description("The focused color.")]
    [DefaultValue(typeof (Color), "")]
    public virtual Color FocusedColor
    {
      get => focusedColor;
      set => focusedColor = value;
    }

    [Browsable(true)]
    [Description("The curve angle of the control on all angles.")]
    [DefaultValue(0)]
    public virtual int BorderRadius
    {
      get => borderRadius;
      set
      {
        // Negative radii are stored as 0, and the clamped value is also passed to the shadow
        // decoration so its outline matches the control.
        borderRadius = value < 0 ? 0 : value;
        ShadowDecoration.BorderRadius = borderRadius;
        Invalidate();
      }
    }

    [DefaultValue(DashStyle.Solid)]
    [Description("The css-like style of the border. You can customize the border to meet your design needs.")]
    [Browsable(true)]
    public virtual DashStyle BorderStyle
    {
      get => borderStyle;
      set
      {
        borderStyle = value;
        Invalidate();
      }
    }

    public virtual Color BorderColor
    {
      get => borderColor;
      set
      {
        borderColor = value;
        Invalidate();
      }
    }

    [Description("The border thickness. The higher the value, the thicker the border.")]
    [Browsable(true)]
    [DefaultValue(0)]
    public virtual int BorderThickness
    {
      get => borderThickness;
      set
      {
        borderThickness = value;
        Invalidate();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    [Description("Shadow property of the control.")]
    public virtual ShadowDecoration ShadowDecoration
    {
      get => shadowDecoration;
      set
      {
        // Assigning the same object is ignored; a new non-null decoration is given this control as
        // its Parent.
        if (shadowDecoration == value)
          return;
        shadowDecoration = value;
        if (shadowDecoration != null)
          shadowDecoration.Parent = this;
      }
    }

    public virtual Image Image
    {
      get => image;
      set
      {
        if (image == value)
          return;
        image = value;
        if (AutoSize)
          UpdateAutoSize();
        Invalidate();
      }
    }

    [DefaultValue(typeof (Size), "20, 20")]
    [Description("The size of the control's image.")]
    [Browsable(true)]
    public virtual Size ImageSize
    {
      get => imageSize;
      set
      {
        imageSize = value;
        Invalidate();
      }
    }

    [Description("Setting the position of the control's image.")]
    [DefaultValue(typeof (Point), "0, 0")]
    [Browsable(true)]
    public virtual Point ImageOffset
    {
      get => imageOffset;
      set
      {
        imageOffset = value;
        Invalidate();
      }
    }

    [DefaultValue(typeof (Point), "0, 0")]
    [Browsable(true)]
    [Description("The control's text position.")]
    public virtual Point TextOffset
    {
      get => textOffset;
      set
      {
        textOffset = value;
        Invalidate();
      }
    }

    [Browsable(true)]
    [DefaultValue(HorizontalAlignment.Center)]
    [Description("The control's text alignment.")]
    public virtual HorizontalAlignment TextAlign
    {
      get => textAlign;
      set
      {
        textAlign = value;
        Invalidate();
      }
    }

    [Browsable(true)]
    [Description("The control's image alignment.")]
    [DefaultValue(HorizontalAlignment.Center)]
    public virtual HorizontalAlignment ImageAlign
    {
      get => imageAlign;
      set
      {
        imageAlign = value;
        Invalidate();
      }
    }

    [DefaultValue(TextRenderingHint.ClearTypeGridFit)]
    [Description("This property allows you to change how text is printed onto the control.")]
    [Browsable(true)]
    public virtual TextRenderingHint TextRenderingHint
    {
      get => textRenderingHint;
      set
      {
        textRenderingHint = value;
        Invalidate();
      }
    }

    [Description("The control's text-transform property allows you to change the appearance of the text.")]
    [Browsable(true)]
    [DefaultValue(TextTransform.None)]
    public virtual TextTransform TextTransform
    {
      get => textTransform;
      set
      {
        textTransform = value;
        Invalidate();
      }
    }

    [DefaultValue(false)]
    [Description("If true, tiles will be applied.")]
    [Browsable(true)]
    public virtual bool Tile
    {
      get => tile;
      set
      {
        tile = value;
        Invalidate();
      }
    }

    [DefaultValue(false)]
    [Browsable(true)]
    [Description("If true, the control will be animated while interacting with the mouse.")]
    public virtual bool Animated
    {
      get => animated;
      set => animated = value;
    }

    public virtual bool Checked
    {
      get => isChecked;
      set
      {
        // Fades towards or away from the checked colours only when the value really changes and
        // the control is not in design mode.
        if (!DesignMode && value != isChecked)
        {
          if (value)
            CheckedAnimationManager.StartNewAnimation(AnimationDirection.In);
          else
            CheckedAnimationManager.StartNewAnimation(AnimationDirection.Out);
        }
        isChecked = value;
        // Runs on every assignment, even an unchanged one, so CheckedChanged fires, GIF
        // registration is reset and radio siblings are processed again.
        gifAnimationStarted = false;
        OnCheckedChanged(EventArgs.Empty);
      }
    }

    public virtual Color FillColor
    {
      get => fillColor;
      set
      {
        fillColor = value;
        Invalidate();
      }
    }

    public virtual Color CustomBorderColor
    {
      get => customBorderColor;
      set
      {
        customBorderColor = value;
        Invalidate();
      }
    }

    [Description("The thickness of the border. The higher the value, the thicker the border.")]
    [DefaultValue(typeof (Padding), "0, 0, 0, 0")]
    [Browsable(true)]
    public virtual Padding CustomBorderThickness
    {
      get => customBorderThickness;
      set
      {
        customBorderThickness = value;
        Invalidate();
      }
    }

    [Browsable(true)]
    [DefaultValue(typeof (Color), "Black")]
    [Description("The color of the control when pressed down by the mouse.")]
    public virtual Color PressedColor
    {
      get => pressedColor;
      set
      {
        pressedColor = value;
        Invalidate();
      }
    }

    [DefaultValue(30)]
    [Browsable(true)]
    [Description("The visual effect of the pressing event. This property helps animate the pressing event.")]
    public virtual int PressedDepth
    {
      get => pressedDepth;
      set
      {
        pressedDepth = value;
        Invalidate();
      }
    }

    [Description("The type of Button. The control can act as a toggle button, radio button, or general button.")]
    [Browsable(true)]
    [DefaultValue(ButtonMode.DefaultButton)]
    public virtual ButtonMode ButtonMode
    {
      get => buttonMode;
      set
      {
        buttonMode = value;
        Invalidate();
      }
    }

    [Browsable(true)]
    [DefaultValue(false)]
    [Description("If true, the background will allow a transparent color.")]
    public virtual bool UseTransparentBackground
    {
      get => useTransparentBackground;
      set
      {
        useTransparentBackground = value;
        Invalidate();
      }
    }

    /// <summary>
    /// The ripple manager has a smaller Increment and uses ease-out, while the hover and checked
    /// managers share a larger linear step; every progress callback only triggers a repaint.
    /// </summary>
    protected void InitializeAnimationManager()
    {
      AnimationManager = new AnimationManager(false)
      {
        Increment = 0.03f,
        AnimationType = AnimationType.EaseOut
      };
      AnimationManager.OnAnimationProgress += OnAnimationProgress;
      HoveredAnimationManager = new AnimationManager(true)
      {
        Increment = 0.07f,
        AnimationType = AnimationType.Linear
      };
      HoveredAnimationManager.OnAnimationProgress += OnHoveredAnimationProgress;
      CheckedAnimationManager = new AnimationManager(true)
      {
        Increment = 0.07f,
        AnimationType = AnimationType.Linear
      };
      CheckedAnimationManager.OnAnimationProgress += OnCheckedAnimationProgress;
    }

    private void OnCheckedAnimationProgress(object sender)
    {
      Invalidate();
    }

    private void OnHoveredAnimationProgress(object sender)
    {
      Invalidate();
    }

    private void OnAnimationProgress(object sender)
    {
      Invalidate();
    }

    private void UncheckOtherButtons()
    {
      // Does nothing before a handle exists, when this control is not checked, or outside radio
      // mode, so siblings are cleared only by a checked radio button.
      if (!IsHandleCreated || !isChecked || buttonMode != ButtonMode.RadioButton)
        return;
      foreach (Control control in Parent.Controls)
      {
        // Any sibling that implements ICustomButtonControl counts as part of the group, whatever
        // its mode; clearing it raises its own CheckedChanged, but because it is now unchecked it
        // does not clear others in turn.
        if (control != this && control is ICustomButtonControl button && button.Checked)
          button.Checked = false;
      }
    }

    public event EventHandler CheckedChanged;

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected virtual void OnCheckedChanged(EventArgs e)
    {
      // Radio grouping is skipped in the designer, so checking a button at design time leaves its
      // siblings checked.
      if (buttonMode == ButtonMode.RadioButton && isChecked && !DesignMode)
        UncheckOtherButtons();
      // With Animated on, the repaint is left to the checked-animation progress callback rather
      // than forced here.
      if (!animated || DesignMode)
        Invalidate();
      CheckedChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Draws into this control's background the siblings that lie behind it and overlap it, which
    /// gives the look of a see-through background.
    /// </summary>
    private void PaintTransparentBackground(Graphics graphics)
    {
      if (!useTransparentBackground)
        return;
      graphics.SmoothingMode = SmoothingMode.AntiAlias;
      graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
      graphics.CompositingQuality = CompositingQuality.GammaCorrected;
      // The BackColor is forced to transparent on every paint while this option is on.
      if (BackColor != Color.Transparent)
        BackColor = Color.Transparent;
      if (Parent == null)
        return;
      // In WinForms a higher index in Controls is further back in the z-order, so walking from the
      // last index down to just above this control's index visits only the controls behind it.
      int childIndex = Parent.Controls.GetChildIndex(this);
      for (int index = Parent.Controls.Count - 1; index > childIndex; index--)
      {
        Control control = Parent.Controls[index];
        if (!control.Bounds.IntersectsWith(Bounds) || !control.Visible)
          continue;
        Bitmap bitmap = new Bitmap(control.Width, control.Height, graphics);
        control.DrawToBitmap(bitmap, control.ClientRectangle);
        // Shifts the origin by the sibling's offset from this control; for example a sibling at
        // Left 50 behind a control at Left 80 is drawn at x = -30, so the sibling's column 30
        // lands on this control's column 0. The next translation undoes the shift.
        graphics.TranslateTransform(control.Left - Left, control.Top - Top);
        graphics.DrawImageUnscaled(bitmap, Point.Empty);
        graphics.TranslateTransform(Left - control.Left, Top - control.Top);
        bitmap.Dispose();
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // The base background is painted first, and the sibling snapshots are drawn on top of it.
      base.OnPaintBackground(e);
      PaintTransparentBackground(e.Graphics);
    }

    protected override void OnResize(EventArgs e)
    {
      Invalidate();
      base.OnResize(e);
      // Runs after the base resize so the new Width and Height are used for the automatic radius.
      UpdateAutoRoundedCorners();
    }

    protected override void OnGotFocus(EventArgs e)
    {
      // Focus changes can change the colours through IndicateFocus, so a repaint is requested and
      // GIF registration is reset.
      gifAnimationStarted = false;
      Invalidate();
      base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      gifAnimationStarted = false;
      // Losing focus also clears the pointer state, so the control does not stay hovered or
      // pressed after focus moves elsewhere.
      isMouseInside = false;
      mouseState = MouseState.OUT;
      Invalidate();
      base.OnLostFocus(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      gifAnimationStarted = false;
      isMouseInside = true;
      mouseState = MouseState.DOWN;
      // When animated, a ripple starts at the press point only for the left button and only while
      // the control is unchecked; without Animated the pressed colours appear on the next repaint.
      if (Animated)
      {
        if (e.Button == MouseButtons.Left && !Checked)
        {
          AnimationManager.StartNewAnimation(AnimationDirection.In, e.Location);
          Invalidate();
        }
      }
      else
        Invalidate();
      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      gifAnimationStarted = false;
      // A release inside the control returns it to HOVER and a release outside returns it to OUT.
      mouseState = isMouseInside ? MouseState.HOVER : MouseState.OUT;
      if (Animated)
      {
        if (!DesignMode && !Checked)
          HoveredAnimationManager.StartNewAnimation(mouseState == MouseState.HOVER ? AnimationDirection.In : AnimationDirection.Out);
      }
      else
        Invalidate();
      base.OnMouseUp(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      gifAnimationStarted = false;
      isMouseInside = true;
      mouseState = MouseState.HOVER;
      if (Animated)
      {
        // A checked control does not fade in the hover colours on enter, but OnMouseLeave always
        // fades out.
        if (!DesignMode && !Checked)
          HoveredAnimationManager.StartNewAnimation(AnimationDirection.In);
      }
      else
        Invalidate();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      gifAnimationStarted = false;
      mouseState = MouseState.OUT;
      isMouseInside = false;
      if (Animated)
      {
        if (!DesignMode)
          HoveredAnimationManager.StartNewAnimation(AnimationDirection.Out);
      }
      else
        Invalidate();
      base.OnMouseLeave(e);
    }

    protected override void OnKeyDown(KeyEventArgs kevent)
    {
      // KeyData must equal Space or Return exactly, so the keys pressed with Shift, Ctrl or Alt do
      // not click.
      if (kevent.KeyData == Keys.Space || kevent.KeyData == Keys.Return)
      {
        PerformClick();
        kevent.Handled = true;
      }
      base.OnKeyDown(kevent);
    }

    protected override void OnClick(EventArgs e)
    {
      // Radio buttons can only be checked by a click, never cleared by one; toggle buttons flip
      // their Checked value; DefaultButton leaves Checked unchanged.
      ButtonMode mode = buttonMode;
      if (mode == ButtonMode.RadioButton)
      {
        if (!isChecked)
          Checked = true;
      }
      else if (mode == ButtonMode.ToogleButton)
        Checked = !isChecked;
      // Focus is taken only when the control ends the click unchecked, before the base method
      // raises the Click event.
      if (!isChecked)
        Focus();
      // The form that holds the button takes its DialogResult, as with a standard button.
      Form form = FindForm();
      if (form != null)
        form.DialogResult = dialogResult;
      base.OnClick(e);
    }

    /// <summary>
    /// Writes the backing fields directly for the image size, alignments and rendering hint, but
    /// goes through the setters for colour, font and size.
    /// </summary>
    private void InitializeDefaults()
    {
      imageSize = new Size(20, 20);
      textAlign = HorizontalAlignment.Center;
      imageAlign = HorizontalAlignment.Center;
      textRenderingHint = TextRenderingHint.ClearTypeGridFit;
      ForeColor = Color.White;
      Font = new Font("Segoe UI", 9f);
      Size = new Size(180, 45);
    }

    [Browsable(true)]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    [Description("Style the control's border sides.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public virtual CustomizableEdges CustomizableEdges
    {
      get => customizableEdges;
      set
      {
        if (customizableEdges == value)
          return;
        customizableEdges = value;
        if (customizableEdges != null)
          customizableEdges.Owner = this;
        Invalidate();
      }
    }

    [DefaultValue(false)]
    [Description("Allows animated GIF Image.")]
    [Browsable(true)]
    public virtual bool AnimatedGIF
    {
      get => animatedGIF;
      set => animatedGIF = value;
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
        if (!DesignMode)
          Invalidate();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("Custom images of the control.")]
    [Browsable(true)]
    public virtual ButtonImages CustomImages
    {
      get => customImages;
      set
      {
        if (customImages == value)
          return;
        customImages = value;
        if (customImages != null)
          customImages.Parent = this;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    [Description("The properties that will be applied when the cursor is hover the control.")]
    public virtual GradientButtonState HoverState
    {
      get => hoverState;
      set
      {
        if (hoverState == value)
          return;
        hoverState = value;
        if (hoverState != null)
          hoverState.Parent = this;
      }
    }

    [Description("The properties that will be applied when the control is in a checked state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public virtual GradientButtonState CheckedState
    {
      get => checkedState;
      set
      {
        if (checkedState == value)
          return;
        checkedState = value;
        if (checkedState != null)
          checkedState.Parent = this;
      }
    }

    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public virtual GradientButtonState DisabledState
    {
      get => disabledState;
      set
      {
        if (disabledState == value)
          return;
        disabledState = value;
        if (disabledState != null)
          disabledState.Parent = this;
      }
    }

    [DefaultValue(LinearGradientMode.Horizontal)]
    [Browsable(true)]
    [Description("The gradient mode to be applied.")]
    public virtual LinearGradientMode GradientMode
    {
      get => gradientMode;
      set
      {
        gradientMode = value;
        Invalidate();
      }
    }

    [DefaultValue(typeof (Color), "255, 77, 165")]
    [Browsable(true)]
    [Description("The second fill BackColor in a gradient mode.")]
    public virtual Color FillColor2
    {
      get => fillColor2;
      set
      {
        fillColor2 = value;
        Invalidate();
      }
    }

    /// <summary>
    /// For each running ripple, draws a circle of PressedColor centred on the press point with
    /// diameter progress times twice the Width and alpha rounded from 101 minus progress times 100;
    /// for example progress 0.5 on a 180 wide control gives a 180 pixel circle at alpha 51. A
    /// disabled control returns a blank bitmap.
    /// </summary>
    private Bitmap CreateRippleBitmap()
    {
      Bitmap bitmap = new Bitmap(Width, Height);
      using (Graphics graphics = Graphics.FromImage(bitmap))
      {
        if (Enabled)
        {
          graphics.SmoothingMode = SmoothingMode.AntiAlias;
          int lastIndex = AnimationManager.GetAnimationCount() - 1;
          for (int index = 0; index <= lastIndex; index++)
          {
            double progress = AnimationManager.GetProgress(index);
            Point source = AnimationManager.GetSource(index);
            using (Brush brush = new SolidBrush(Color.FromArgb((int) Math.Round(101.0 - progress * 100.0), PressedColor)))
            {
              int size = (int) Math.Round(progress * Width * 2.0);
              graphics.FillEllipse(brush, new Rectangle((int) Math.Round(source.X - size / 2.0), (int) Math.Round(source.Y - size / 2.0), size, size));
            }
          }
        }
      }
      return bitmap;
    }

    /// <summary>
    /// Same ripple drawing as CreateRippleBitmap but straight onto the paint surface, so the
    /// control bounds are the only clip.
    /// </summary>
    private void DrawRipples(Graphics graphics)
    {
      if (!Enabled)
        return;
      graphics.SmoothingMode = SmoothingMode.AntiAlias;
      int lastIndex = AnimationManager.GetAnimationCount() - 1;
      for (int index = 0; index <= lastIndex; index++)
      {
        double progress = AnimationManager.GetProgress(index);
        Point source = AnimationManager.GetSource(index);
        using (Brush brush = new SolidBrush(Color.FromArgb((int) Math.Round(101.0 - progress * 100.0), PressedColor)))
        {
          int size = (int) Math.Round(progress * Width * 2.0);
          graphics.FillEllipse(brush, new Rectangle((int) Math.Round(source.X - size / 2.0), (int) Math.Round(source.Y - size / 2.0), size, size));
        }
      }
    }

    /// <summary>
    /// Created on first use and then reused; it exposes the control's own colours, font and image
    /// as a state object so they can be fed to PickColor and the blends like any other state.
    /// </summary>
    private ButtonDefaultState DefaultState
    {
      get
      {
        if (defaultState == null)
          defaultState = new ButtonDefaultState(this);
        return defaultState;
      }
    }

    /// <summary>
    /// Chooses the look in priority order: disabled returns at once, then checked, then hover or
    /// pressed, then default. Animated fades may then replace the colours, and a focus tint is
    /// applied last when the control is unchecked.
    /// </summary>
    private void UpdateCurrentState()
    {
      if (!Enabled)
      {
        currentState.BorderColor = DisabledState.BorderColor;
        currentState.CustomBorderColor = DisabledState.CustomBorderColor;
        currentState.ForeColor = DisabledState.ForeColor;
        currentState.FillColor = DisabledState.FillColor;
        currentState.FillColor2 = DisabledState.FillColor2;
        // A disabled state without its own image or font keeps the control's Image and Font.
        currentState.Image = DisabledState.Image == null ? Image : DisabledState.Image;
        currentState.Font = DisabledState.Font == null ? Font : DisabledState.Font;
        return;
      }
      if (isChecked)
      {
        // Each checked colour falls back to the hover colour, and that falls back to a shade
        // derived from the default; for example with neither CheckedState nor HoverState FillColor
        // set, the default FillColor is passed through BlendByBrightness twice.
        currentState.BorderColor = PickColor(CheckedState.BorderColor, PickColor(HoverState.BorderColor, DefaultState.BorderColor, true), true);
        currentState.CustomBorderColor = PickColor(CheckedState.CustomBorderColor, PickColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true), true);
        currentState.FillColor = PickColor(CheckedState.FillColor, PickColor(HoverState.FillColor, DefaultState.FillColor, true), true);
        currentState.FillColor2 = PickColor(CheckedState.FillColor2, PickColor(HoverState.FillColor2, DefaultState.FillColor2, true), true);
        currentState.ForeColor = PickColor(CheckedState.ForeColor, PickColor(HoverState.ForeColor, DefaultState.ForeColor, false), false);
        // The image and font are chosen by null checks, so the checked value wins over the hover
        // value, which wins over the default.
        currentState.Image = HoverState.Image != null ? HoverState.Image : DefaultState.Image;
        currentState.Image = CheckedState.Image != null ? CheckedState.Image : currentState.Image;
        currentState.Font = HoverState.Font != null ? HoverState.Font : DefaultState.Font;
        currentState.Font = CheckedState.Font != null ? CheckedState.Font : currentState.Font;
      }
      else if (mouseState == MouseState.HOVER || mouseState == MouseState.DOWN)
      {
        currentState.BorderColor = PickColor(HoverState.BorderColor, DefaultState.BorderColor, true);
        currentState.CustomBorderColor = PickColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true);
        currentState.FillColor = PickColor(HoverState.FillColor, DefaultState.FillColor, true);
        currentState.FillColor2 = PickColor(HoverState.FillColor2, DefaultState.FillColor2, true);
        currentState.ForeColor = PickColor(HoverState.ForeColor, DefaultState.ForeColor, false);
        currentState.Image = HoverState.Image != null ? HoverState.Image : DefaultState.Image;
        currentState.Font = HoverState.Font != null ? HoverState.Font : DefaultState.Font;
        // While pressed, fill and both border colours are blended towards PressedColor by
        // PressedDepth; FillColor2 and ForeColor are not blended, and a depth of 0 skips the
        // blend.
        if (mouseState == MouseState.DOWN && PressedDepth > 0)
        {
          currentState.FillColor = GraphicsHelper.BlendColor(PressedDepth, currentState.FillColor, PressedColor);
          currentState.CustomBorderColor = GraphicsHelper.BlendColor(PressedDepth, currentState.CustomBorderColor, PressedColor);
          currentState.BorderColor = GraphicsHelper.BlendColor(PressedDepth, currentState.BorderColor, PressedColor);
        }
      }
      else
      {
        currentState.BorderColor = DefaultState.BorderColor;
        currentState.CustomBorderColor = DefaultState.CustomBorderColor;
        currentState.FillColor = DefaultState.FillColor;
        currentState.FillColor2 = DefaultState.FillColor2;
        currentState.ForeColor = DefaultState.ForeColor;
        currentState.Image = DefaultState.Image;
        currentState.Font = DefaultState.Font;
      }
      // When Animated, the five colours are recomputed here and replace those from the branches
      // above, including the pressed blend: they go from default to hover by the hover progress (0
      // to 100), then towards the checked colours by the checked progress.
      if (Animated && !IsDesignMode)
      {
        int hoverProgress = (int) Math.Round(HoveredAnimationManager.GetProgress() * 100.0);
        currentState.FillColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.FillColor, PickColor(HoverState.FillColor, DefaultState.FillColor, true));
        currentState.FillColor2 = GraphicsHelper.BlendColor(hoverProgress, DefaultState.FillColor2, PickColor(HoverState.FillColor2, DefaultState.FillColor2, true));
        currentState.ForeColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.ForeColor, PickColor(HoverState.ForeColor, DefaultState.ForeColor, false));
        currentState.BorderColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.BorderColor, PickColor(HoverState.BorderColor, DefaultState.BorderColor, true));
        currentState.CustomBorderColor = GraphicsHelper.BlendColor(hoverProgress, DefaultState.CustomBorderColor, PickColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true));
        // The checked fade starts from the hover-blended result, so a fade-out of Checked returns
        // to whatever hover level is current.
        int checkedProgress = (int) Math.Round(CheckedAnimationManager.GetProgress() * 100.0);
        currentState.BorderColor = GraphicsHelper.BlendColor(checkedProgress, currentState.BorderColor, PickColor(CheckedState.BorderColor, PickColor(HoverState.BorderColor, DefaultState.BorderColor, true), true));
        currentState.CustomBorderColor = GraphicsHelper.BlendColor(checkedProgress, currentState.CustomBorderColor, PickColor(CheckedState.CustomBorderColor, PickColor(HoverState.CustomBorderColor, DefaultState.CustomBorderColor, true), true));
        currentState.FillColor = GraphicsHelper.BlendColor(checkedProgress, currentState.FillColor, PickColor(CheckedState.FillColor, PickColor(HoverState.FillColor, DefaultState.FillColor, true), true));
        currentState.FillColor2 = GraphicsHelper.BlendColor(checkedProgress, currentState.FillColor2, PickColor(CheckedState.FillColor2, PickColor(HoverState.FillColor2, DefaultState.FillColor2, true), true));
        currentState.ForeColor = GraphicsHelper.BlendColor(checkedProgress, currentState.ForeColor, PickColor(CheckedState.ForeColor, PickColor(HoverState.ForeColor, DefaultState.ForeColor, false), false));
      }
      // A checked control never shows the focus tint.
      if (Checked)
        return;
      // Focus tint applies only with IndicateFocus on, the pointer outside and the control
      // focused; it blends the default colours towards FocusedColor by 20, ignoring any hover or
      // animation result.
      if (indicateFocus && mouseState == MouseState.OUT && Focused)
      {
        currentState.FillColor = GraphicsHelper.BlendColor(20, DefaultState.FillColor, FocusedColor);
        currentState.FillColor2 = GraphicsHelper.BlendColor(20, DefaultState.FillColor2, FocusedColor);
        currentState.CustomBorderColor = GraphicsHelper.BlendColor(20, DefaultState.CustomBorderColor, FocusedColor);
        currentState.BorderColor = GraphicsHelper.BlendColor(20, DefaultState.BorderColor, FocusedColor);
      }
    }

    /// <summary>
    /// Color.Empty means not set: a set colour is returned as is, and an unset one becomes either
    /// the fallback passed through BlendByBrightness with black, white and 15 (derive true) or the
    /// fallback unchanged (derive false, used for ForeColor).
    /// </summary>
    private Color PickColor(Color color, Color fallback, bool derive = true)
    {
      if (color != Color.Empty)
        return color;
      if (derive)
        return GraphicsHelper.BlendByBrightness(fallback, Color.Black, Color.White, 15);
      return fallback;
    }

    private void DrawButton(Graphics graphics)
    {
      // Paints in a fixed order of fill, borders, custom border, main image, custom image, text
      // and ripples, so each layer covers the ones before it.
      UpdateCurrentState();
      // Same conditions as the focus tint in UpdateCurrentState, plus Enabled; when true, the
      // border is drawn in FocusedColor.
      bool drawFocus = !isChecked && Enabled && Focused && indicateFocus && mouseState == MouseState.OUT;
      using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, currentState.FillColor, currentState.FillColor2, gradientMode))
      {
        if (BorderRadius > 0)
        {
          graphics.SmoothingMode = SmoothingMode.AntiAlias;
          // The outline is built with twice the radius as the corner size and with the
          // CustomizableEdges settings, and is kept in borderPath for the ripple overlay.
          borderPath?.Dispose();
          borderPath = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(ClientRectangle), BorderRadius * 2, CustomizableEdges);
          graphics.FillPath(brush, borderPath);
          // A focus border with BorderThickness 0 is drawn 1 pixel thick so the focus stays
          // visible.
          if (drawFocus)
            using (SolidBrush borderBrush = new SolidBrush(FocusedColor))
              GraphicsHelper.DrawRoundedBorder(graphics, borderBrush, ClientRectangle, borderRadius, borderThickness == 0 ? 1 : borderThickness, borderStyle, CustomizableEdges);
          else
            using (SolidBrush borderBrush = new SolidBrush(currentState.BorderColor))
              GraphicsHelper.DrawRoundedBorder(graphics, borderBrush, ClientRectangle, borderRadius, borderThickness, borderStyle, CustomizableEdges);
        }
        else
        {
          graphics.SmoothingMode = SmoothingMode.Default;
          graphics.FillRectangle(brush, ClientRectangle);
          if (drawFocus)
            using (SolidBrush borderBrush = new SolidBrush(FocusedColor))
              GraphicsHelper.DrawBorder(graphics, borderBrush, ClientRectangle, borderThickness == 0 ? 1 : borderThickness, borderStyle);
          else
            using (SolidBrush borderBrush = new SolidBrush(currentState.BorderColor))
              GraphicsHelper.DrawBorder(graphics, borderBrush, ClientRectangle, borderThickness, borderStyle);
        }
      }
      // Drawn over the normal border using the CustomBorderThickness sides, the radius and the
      // edges.
      GraphicsHelper.DrawCustomBorder(graphics, currentState.CustomBorderColor, ClientRectangle, CustomBorderThickness, BorderRadius, CustomizableEdges);

      graphics.TextRenderingHint = TextRenderingHint;
      string text = Text;
      TextTransform transform = TextTransform;
      if (transform == TextTransform.UpperCase)
        text = Text.ToUpper();
      else if (transform == TextTransform.LowerCase)
        text = Text.ToLower();

      // Text starts from the full client size shifted by TextOffset; the image branch below may
      // move it further.
      Rectangle textRect = new Rectangle(TextOffset.X, TextOffset.Y, Width, Height);
      if (currentState.Image != null)
      {
        Rectangle imageRect = new Rectangle(ImageOffset.X, ImageOffset.Y, ImageSize.Width, ImageSize.Height);
        // Measures the untransformed Text, so the text width used to centre the image beside the
        // text comes from the original casing.
        int textWidth = (int) graphics.MeasureString(Text, Font).Width;
        HorizontalAlignment alignment = GraphicsHelper.RtlTranslateAlignment(RightToLeft, ImageAlign);
        switch (alignment)
        {
          case HorizontalAlignment.Left:
            // In Tile layout the left and right alignments skip the 10 pixel inset.
            if (!Tile)
              imageRect.X += 10;
            imageRect.Y += GraphicsHelper.GetCenterOffset(ImageSize.Height, Height);
            break;
          case HorizontalAlignment.Right:
            if (!Tile)
              imageRect.X = Width - (ImageSize.Width + imageRect.X + 10);
            imageRect.Y += GraphicsHelper.GetCenterOffset(ImageSize.Height, Height);
            break;
          case HorizontalAlignment.Center:
            imageRect.X += GraphicsHelper.GetCenterOffset(ImageSize.Width, Width);
            imageRect.Y += GraphicsHelper.GetCenterOffset(ImageSize.Height, Height);
            break;
        }
        if (Tile)
        {
          // For example a 20 pixel image over 15 pixel text gives (int)35 / 3 = 11, so the image
          // moves up 11 and the text down 11.
          tileOffset = (int) (ImageSize.Height + graphics.MeasureString(Text, Font).Height) / 3;
          imageRect.Y -= tileOffset;
          textRect.Y += tileOffset;
        }
        else
        {
          HorizontalAlignment textAlignment = GraphicsHelper.RtlTranslateAlignment(RightToLeft, TextAlign);
          // Compares the raw TextAlign and ImageAlign, while the left and right cases below use
          // the right-to-left adjusted values; with text 60 wide and an image 20 wide, the image
          // moves left by 31 and the text right by 12.
          if (TextAlign == HorizontalAlignment.Center && ImageAlign == HorizontalAlignment.Center)
          {
            if (Text != string.Empty && Width > textWidth)
            {
              textRect.X += 2;
              imageRect.X -= textWidth / 2;
              textRect.X += ImageSize.Width / 2;
              imageRect.X -= 1;
            }
          }
          else if (textAlignment == HorizontalAlignment.Left && alignment == HorizontalAlignment.Left)
            textRect.X += ImageSize.Width + 5;
          else if (textAlignment == HorizontalAlignment.Right && alignment == HorizontalAlignment.Right)
            textRect.X -= ImageSize.Width + 5;
        }
        // Registers the image with ImageAnimator only once until a state change clears the flag,
        // but advances the frames on every paint.
        if (AnimatedGIF && Enabled)
        {
          if (!gifAnimationStarted)
          {
            ImageAnimator.Animate(currentState.Image, new EventHandler(OnImageFrameChanged));
            gifAnimationStarted = true;
          }
          ImageAnimator.UpdateFrames();
        }
        // With no DisabledState.Image, the current image is resized to the image rectangle and
        // drawn greyed; the temporary bitmap is disposed straight after.
        if (!Enabled && DisabledState.Image == null)
        {
          Bitmap disabledImage = GraphicsHelper.ResizeImage(currentState.Image, imageRect.Width, imageRect.Height);
          ControlPaint.DrawImageDisabled(graphics, disabledImage, imageRect.X, imageRect.Y, Color.Black);
          disabledImage.Dispose();
        }
        else
          graphics.DrawImage(currentState.Image, imageRect);
      }

      // Precedence among the custom images is checked image, then hovered image (while hovered or
      // pressed), then the plain image.
      Image customImage = CustomImages.Image;
      if ((mouseState == MouseState.HOVER || mouseState == MouseState.DOWN) && CustomImages.HoveredImage != null)
        customImage = CustomImages.HoveredImage;
      if (Checked && CustomImages.CheckedImage != null)
        customImage = CustomImages.CheckedImage;
      if (customImage != null)
      {
        // Placed like the main image without Tile, using the CustomImages offset, size and
        // alignment.
        Rectangle customImageRect = new Rectangle(CustomImages.ImageOffset.X, CustomImages.ImageOffset.Y, CustomImages.ImageSize.Width, CustomImages.ImageSize.Height);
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
        // Unlike the main image, this registration has no started flag and runs on every paint.
        if (AnimatedGIF && Enabled)
          ImageAnimator.Animate(customImage, new EventHandler(OnCustomImageFrameChanged));
        graphics.DrawImage(customImage, customImageRect);
      }

      // Draws the transformed text with the resolved font and colour and the right-to-left
      // adjusted alignment; ampersand prefixes are processed unless TextFormatNoPrefix is set.
      GraphicsHelper.DrawText(this, graphics, text, currentState.Font, currentState.ForeColor, textRect, GraphicsHelper.ToStringAlignment(GraphicsHelper.RtlTranslateAlignment(RightToLeft, TextAlign)), !textFormatNoPrefix, Padding, true);

      // Ripples are drawn only when Animated is on, PressedDepth is non-zero and a ripple
      // animation is running.
      if (!Animated || PressedDepth == 0 || !AnimationManager.IsAnimating())
        return;
      // With rounded corners the ripples are drawn into a control-sized bitmap and used as a
      // texture to fill borderPath, which keeps them inside the curve; square controls draw them
      // directly.
      if (BorderRadius > 0)
      {
        using (Bitmap rippleBitmap = CreateRippleBitmap())
        {
          using (TextureBrush textureBrush = new TextureBrush(rippleBitmap))
            graphics.FillPath(textureBrush, borderPath);
        }
      }
      else
        DrawRipples(graphics);
    }

    /// <summary>
    /// All drawing happens in DrawButton before the base call raises the Paint event, so Paint
    /// handlers draw on top.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      DrawButton(e.Graphics);
      base.OnPaint(e);
    }

    /// <summary>
    /// Explicit ICustomButtonControl member that forwards to Control.Invalidate.
    /// </summary>
    void ICustomButtonControl.Invalidate() => Invalidate();

    private void OnCustomImageFrameChanged(object sender, EventArgs e)
    {
      Invalidate();
    }

    /// <summary>
    /// ImageAnimator calls this when a new GIF frame is due; the repaint lets DrawButton call
    /// UpdateFrames and show it.
    /// </summary>
    private void OnImageFrameChanged(object sender, EventArgs e)
    {
      Invalidate();
    }

    /// <summary>
    /// Each property reads and writes the owning button's own property, so assigning through
    /// DefaultState changes the button itself and its setters still trigger repaints and resizes.
    /// </summary>
    private class ButtonDefaultState : GradientButtonState
    {
      private Guna2GradientButton button;

      public ButtonDefaultState(Guna2GradientButton button)
      {
        Button = button;
      }

      public Guna2GradientButton Button
      {
        get => button;
        set => button = value;
      }

      public override Color BorderColor
      {
        get => Button.BorderColor;
        set => Button.BorderColor = value;
      }

      public override Color CustomBorderColor
      {
        get => Button.CustomBorderColor;
        set => Button.CustomBorderColor = value;
      }

      public override Color FillColor
      {
        get => Button.FillColor;
        set => Button.FillColor = value;
      }

      public override Color FillColor2
      {
        get => Button.FillColor2;
        set => Button.FillColor2 = value;
      }

      public override Color ForeColor
      {
        get => Button.ForeColor;
        set => Button.ForeColor = value;
      }

      public override Font Font
      {
        get => Button.Font;
        set => Button.Font = value;
      }

      public override Image Image
      {
        get => Button.Image;
        set => Button.Image = value;
      }
    }
  }
}
