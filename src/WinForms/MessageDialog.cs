/*
 * Shows a borderless, modal message window built from MessageDialogForm and returns the
 * DialogResult of the button the user clicks. Every public Show overload fills in defaults and
 * funnels into ShowCore. ShowCore lays out the caption, icon and text, picks an accent color from
 * the icon, and styles the buttons for the chosen style. It then sizes the form to the measured
 * text and shows it modally. When a non-minimized parent is given, ShowOverlay first puts a faint
 * white layer over the parent and centers the dialog on it; the layer is disposed when the dialog
 * closes. The form fades itself in through a timer started on Load, and ColorHelper supplies the
 * color blending and text measuring used along the way.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    /// <summary>
    /// Static entry point that holds no state, so each call builds and configures a fresh
    /// MessageDialogForm.
    /// </summary>
    public class MessageDialog
    {
        private sealed class ColorHelper
        {
            /// <summary>
            /// Returns a new bitmap the size of image in which every pixel exactly equal to before
            /// is drawn as after; other pixels are copied unchanged and the input image is not
            /// modified.
            /// </summary>
            internal static Image ChangeColor(Image image, Color before, Color after)
            {
                Bitmap bitmap = new Bitmap(image.Width, image.Height);
                Graphics graphics = Graphics.FromImage(bitmap);
                try
                {
                    ImageAttributes imageAttr = new ImageAttributes();
                    try
                    {
                        imageAttr.SetRemapTable(new ColorMap[1]
                        {
                        new ColorMap
                        {
                            OldColor = before,
                            NewColor = after
                        }
                        }, ColorAdjustType.Bitmap);
                        graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
                    }
                    finally
                    {
                        imageAttr.Dispose();
                    }
                }
                finally
                {
                    graphics.Dispose();
                }
                return bitmap;
            }

            /// <summary>
            /// TextRenderer measures in whole pixels and accounts for line breaks in text, so a
            /// two-line string yields about twice the single-line height.
            /// </summary>
            internal static SizeF MeasureText(string text, Font font)
            {
                return TextRenderer.MeasureText(text, font);
            }

            /// <summary>
            /// Picks black or white for background c1 by comparing the channel sum with 382, about
            /// half of the 765 maximum, ignoring alpha: DodgerBlue (30+144+255=429) gets black,
            /// OrangeRed (255+69+0=324) gets white.
            /// </summary>
            internal static Color GetContrastColor(Color c1)
            {
                if (c1.R + c1.G + c1.B >= 382)
                {
                    return Color.Black;
                }
                return Color.White;
            }

            /// <summary>
            /// Turns a 0–100 percentage into Mix's 0–255 weight for Back, so rate is the share of
            /// minus. With integer division, rate 50 gives 255 - 12750/100 = 128, and rate 20 gives
            /// 204, so Back keeps about 80 percent.
            /// </summary>
            internal static Color MixByPercent(int rate, Color Back, Color minus)
            {
                // Transparent is white with zero alpha; swapping it for Empty, whose channels are
                // all zero, makes a transparent input blend as transparent black instead of
                // pulling the color channels toward white.
                if (Back == Color.Transparent)
                {
                    Back = Color.Empty;
                }
                if (minus == Color.Transparent)
                {
                    minus = Color.Empty;
                }
                return Mix(Back, minus, 255 - rate * 255 / 100);
            }

            /// <summary>
            /// Linear blend where rate/255 is c1's weight and the rest goes to c2, applied per
            /// channel including alpha and truncated to int. DodgerBlue (30,144,255) with White at
            /// 128 gives R = 255×0.498 + 30×0.502 ≈ 142, G ≈ 199 and B = 255. Rates above 255
            /// return c1 unchanged.
            /// </summary>
            internal static Color Mix(Color c1, Color c2, double rate)
            {
                if (rate > 255.0)
                {
                    return c1;
                }
                double c1Weight = rate / 255.0;
                double c2Weight = 1.0 - c1Weight;
                int alpha = (int)(c2.A * c2Weight + c1.A * c1Weight);
                int red = (int)(c2.R * c2Weight + c1.R * c1Weight);
                int green = (int)(c2.G * c2Weight + c1.G * c1Weight);
                int blue = (int)(c2.B * c2Weight + c1.B * c1Weight);
                return Color.FromArgb(alpha, red, green, blue);
            }
        }

        /// <summary>
        /// The window itself: borderless, kept out of the taskbar, starting fully transparent and
        /// fading in. Callers reconfigure its labels, icon and three buttons before showing it.
        /// </summary>
        internal class MessageDialogForm : Form
        {
            private System.ComponentModel.IContainer components;
            /// <summary>
            /// Public so ShowCore can set text, visibility and geometry directly.
            /// </summary>
            public Label labelText;
            public Label labelCaption;
            public PictureBox iconBox;
            /// <summary>
            /// button1 sits rightmost (x 217), button2 in the middle (131) and button3 leftmost
            /// (45). ShowCore fills them from right to left, so the last choice of a set always
            /// lands on button1.
            /// </summary>
            public Guna2Button button1;
            public Guna2Button button2;
            public Guna2Button button3;
            /// <summary>
            /// Drives the fade-in; it is owned by components, so Dispose releases it.
            /// </summary>
            private Timer timer1;
            /// <summary>
            /// Backing field for BorderColor, read by OnPaint; it stays Color.Empty, which is fully
            /// transparent, until a caller sets it.
            /// </summary>
            private Color borderColor;

            public MessageDialogForm()
            {
                // Starts invisible so the window only appears as timer1_Tick raises the opacity;
                // it is set before InitializeComponent so nothing is drawn at full opacity.
                Opacity = 0.0;
                InitializeComponent();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
                // Control.Dispose leaves fonts alone, so the ones set on the buttons and labels
                // are released here.
                if (disposing)
                {
                    foreach (Control control in new Control[] { button1, button2, button3, labelCaption, labelText })
                    {
                        control.Font.Dispose();
                    }
                }
            }

            /// <summary>
            /// Builds the fixed 320×180 layout. Buttons are anchored bottom-right and labelText on
            /// all four sides, so when ShowCore later resizes the form, the buttons stay in the
            /// bottom-right corner and the text area grows with it. The 20-pixel Padding is what
            /// ShowCore subtracts when it widens the text for a dialog without an icon.
            /// </summary>
            private void InitializeComponent()
            {
                components = new System.ComponentModel.Container();
                labelText = new Label();
                labelCaption = new Label();
                iconBox = new PictureBox();
                button1 = new Guna2Button();
                button2 = new Guna2Button();
                button3 = new Guna2Button();
                timer1 = new Timer(components);
                ((System.ComponentModel.ISupportInitialize)iconBox).BeginInit();
                SuspendLayout();
                labelText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                button1.Animated = true;
                button1.BorderRadius = 1;
                button1.CheckedState.Parent = button1;
                button1.CustomImages.Parent = button1;
                button1.DisabledState.BorderColor = Color.DarkGray;
                button1.DisabledState.CustomBorderColor = Color.DarkGray;
                button1.DisabledState.FillColor = Color.FromArgb(169, 169, 169);
                button1.DisabledState.ForeColor = Color.FromArgb(141, 141, 141);
                button1.DisabledState.Parent = button1;
                button1.Font = new Font("Calibri", 10f);
                button1.ForeColor = Color.White;
                button1.HoverState.Parent = button1;
                button1.Location = new Point(217, 125);
                button1.Name = "button1";
                button1.ShadowDecoration.Parent = button1;
                button1.Size = new Size(80, 32);
                button1.TabIndex = 6;
                button1.Text = "OK";
                button2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                button2.Animated = true;
                button2.BorderRadius = 1;
                button2.CheckedState.Parent = button2;
                button2.CustomImages.Parent = button2;
                button2.DisabledState.BorderColor = Color.DarkGray;
                button2.DisabledState.CustomBorderColor = Color.DarkGray;
                button2.DisabledState.FillColor = Color.FromArgb(169, 169, 169);
                button2.DisabledState.ForeColor = Color.FromArgb(141, 141, 141);
                button2.DisabledState.Parent = button2;
                button2.Font = new Font("Calibri", 10f);
                button2.ForeColor = Color.White;
                button2.HoverState.Parent = button2;
                button2.Location = new Point(131, 125);
                button2.Name = "button2";
                button2.ShadowDecoration.Parent = button2;
                button2.Size = new Size(80, 32);
                button2.TabIndex = 7;
                button2.Text = "OK";
                button3.Animated = true;
                button3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                button3.BorderRadius = 1;
                button3.CheckedState.Parent = button3;
                button3.CustomImages.Parent = button3;
                button3.DisabledState.BorderColor = Color.DarkGray;
                button3.DisabledState.CustomBorderColor = Color.DarkGray;
                button3.DisabledState.FillColor = Color.FromArgb(169, 169, 169);
                button3.DisabledState.ForeColor = Color.FromArgb(141, 141, 141);
                button3.DisabledState.Parent = button3;
                button3.Font = new Font("Calibri", 10f);
                button3.ForeColor = Color.White;
                button3.HoverState.Parent = button3;
                button3.Location = new Point(45, 125);
                button3.Name = "button3";
                button3.ShadowDecoration.Parent = button3;
                button3.Size = new Size(80, 32);
                button3.TabIndex = 8;
                button3.Text = "OK";
                labelCaption.AutoSize = true;
                labelCaption.BackColor = Color.Transparent;
                labelCaption.Font = new Font("Calibri", 12f, FontStyle.Bold);
                labelCaption.Location = new Point(70, 26);
                labelCaption.Name = "labelCaption";
                labelCaption.Size = new Size(50, 19);
                labelCaption.TabIndex = 5;
                labelCaption.Text = "label2";
                iconBox.Location = new Point(23, 23);
                iconBox.Name = "Icon";
                iconBox.Size = new Size(42, 42);
                iconBox.SizeMode = PictureBoxSizeMode.Zoom;
                iconBox.TabIndex = 1;
                iconBox.TabStop = false;
                labelText.BackColor = Color.Transparent;
                labelText.Font = new Font("Calibri", 10f);
                labelText.Location = new Point(71, 47);
                labelText.Name = "labelText";
                labelText.Size = new Size(226, 63);
                labelText.TabIndex = 0;
                labelText.Text = "label1";
                timer1.Interval = 20;
                timer1.Tick += new EventHandler(timer1_Tick);
                AutoScaleDimensions = new SizeF(6f, 13f);
                AutoScaleMode = AutoScaleMode.Font;
                ClientSize = new Size(320, 180);
                Controls.Add(button2);
                Controls.Add(button1);
                Controls.Add(button3);
                ForeColor = Color.White;
                FormBorderStyle = FormBorderStyle.None;
                Name = "GunaDialog";
                Padding = new Padding(20);
                StartPosition = FormStartPosition.CenterScreen;
                Text = "Message Dialog";
                Load += new EventHandler(GunaDialog_Load);
                ShowInTaskbar = false;
                Controls.Add(labelCaption);
                Controls.Add(iconBox);
                Controls.Add(labelText);
                ((System.ComponentModel.ISupportInitialize)iconBox).EndInit();
                ResumeLayout(false);
                PerformLayout();
            }

            /// <summary>
            /// Clears to BackColor and draws a 1-pixel border in BorderColor around the client area
            /// before base painting; with no window frame, this line is the only visible edge.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(BackColor);
                using (SolidBrush brush = new SolidBrush(BorderColor))
                {
                    DrawBorder(e.Graphics, brush, ClientRectangle, 1, DashStyle.Solid);
                }
                base.OnPaint(e);
            }

            public Color BorderColor
            {
                get
                {
                    return borderColor;
                }
                set
                {
                    borderColor = value;
                }
            }

            /// <summary>
            /// Strokes a rectangle that lies fully inside rectangle. A pen is centered on its path,
            /// so thick borders are inset by half their width. A 1-pixel border is only shrunk by
            /// 1, so its right and bottom edges fall on the last pixel column and row (319 and 179
            /// for a 320×180 client) instead of just outside. Widths below 1 draw nothing.
            /// </summary>
            private void DrawBorder(Graphics graphics, Brush brush, Rectangle rectangle, int border, DashStyle dashStyle = DashStyle.Solid)
            {
                if (border < 1)
                {
                    return;
                }
                Pen pen = new Pen(brush, border);
                try
                {
                    pen.DashStyle = dashStyle;
                    GraphicsPath path = new GraphicsPath();
                    RectangleF rect = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                    float halfBorder = border / 2f;
                    if (border <= 1)
                    {
                        rect.Width -= border;
                        rect.Height -= border;
                    }
                    else
                    {
                        rect.X += halfBorder;
                        rect.Y += halfBorder;
                        rect.Width -= border;
                        rect.Height -= border;
                    }
                    path.AddRectangle(rect);
                    graphics.DrawPath(pen, path);
                    path.Dispose();
                }
                finally
                {
                    pen.Dispose();
                }
            }

            public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                return DialogResult.OK;
            }

            /// <summary>
            /// Standalone variant that sizes by the text with a 350×200 minimum, allowing 150
            /// pixels across and 120 below the measured text, then blocks in ShowDialog with no
            /// owner. For text measuring 300×15, the form asks for 450 wide and 47+15+120 = 182
            /// tall, which the minimum raises to 200.
            /// </summary>
            public static void ShowMessage(string text)
            {
                MessageDialogForm dialog = new MessageDialogForm();
                Size screenSize = Screen.FromPoint(Cursor.Position).Bounds.Size;
                SizeF textSize = dialog.GetTextSize(text, dialog.labelText.Font);
                // Limits are set before Height and Width so those assignments get clamped; the
                // maximum is a third of the width, and all but 100 pixels of the height, of the
                // screen under the mouse.
                dialog.MinimumSize = new Size(350, 200);
                dialog.MaximumSize = new Size(screenSize.Width / 3, screenSize.Height - 100);
                dialog.Height = dialog.labelText.Top + (int)textSize.Height + 20 + 100;
                dialog.Width = (int)textSize.Width + 150;
                dialog.labelText.Text = text;
                dialog.ShowDialog();
                dialog.Dispose();
            }

            private SizeF GetTextSize(string text, Font font)
            {
                return TextRenderer.MeasureText(text, font);
            }

            private void CloseButton_Click(object sender, EventArgs e)
            {
                Close();
            }

            /// <summary>
            /// Raises opacity by 0.1 every 20 ms, so the fade takes about ten ticks, roughly 200
            /// ms. Comparing with 0.99 instead of 1.0 lets the timer stop even when the repeated
            /// additions land just under 1.
            /// </summary>
            private void timer1_Tick(object sender, EventArgs e)
            {
                if (Opacity < 0.99)
                {
                    Opacity += 0.1;
                }
                else
                {
                    timer1.Stop();
                }
            }

            /// <summary>
            /// Load fires just before the window is first shown, so the fade starts from the 0
            /// opacity set in the constructor.
            /// </summary>
            private void GunaDialog_Load(object sender, EventArgs e)
            {
                timer1.Start();
            }
        }

        /// <summary>
        /// The overloads differ only in the arguments they pass; missing ones default to no parent,
        /// an empty caption, OK only, no icon and Default style.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return Show(null, text, "", MessageDialogButtons.OK, MessageDialogIcon.None, MessageDialogStyle.Default);
        }

        public static DialogResult Show(Form parent, string text)
        {
            return Show(parent, text, "", MessageDialogButtons.OK, MessageDialogIcon.None, MessageDialogStyle.Default);
        }

        public static DialogResult Show(string text, MessageDialogStyle style)
        {
            return Show(null, text, "", MessageDialogButtons.OK, MessageDialogIcon.None, style);
        }

        public static DialogResult Show(Form parent, string text, MessageDialogStyle style)
        {
            return Show(parent, text, "", MessageDialogButtons.OK, MessageDialogIcon.None, style);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(null, text, caption, MessageDialogButtons.OK, MessageDialogIcon.None, MessageDialogStyle.Default);
        }

        public static DialogResult Show(Form parent, string text, string caption)
        {
            return Show(parent, text, caption, MessageDialogButtons.OK, MessageDialogIcon.None, MessageDialogStyle.Default);
        }

        public static DialogResult Show(string text, string caption, MessageDialogStyle style)
        {
            return Show(null, text, caption, MessageDialogButtons.OK, MessageDialogIcon.None, style);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageDialogStyle style)
        {
            return Show(parent, text, caption, MessageDialogButtons.OK, MessageDialogIcon.None, style);
        }

        public static DialogResult Show(string text, string caption, MessageDialogButtons buttons)
        {
            return Show(null, text, caption, buttons, MessageDialogIcon.None, MessageDialogStyle.Default);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageDialogButtons buttons)
        {
            return Show(parent, text, caption, buttons, MessageDialogIcon.None, MessageDialogStyle.Default);
        }

        public static DialogResult Show(string text, string caption, MessageDialogButtons buttons, MessageDialogStyle style)
        {
            return Show(null, text, caption, buttons, MessageDialogIcon.None, style);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageDialogButtons buttons, MessageDialogStyle style)
        {
            return Show(parent, text, caption, buttons, MessageDialogIcon.None, style);
        }

        public static DialogResult Show(string text, string caption, MessageDialogButtons buttons, MessageDialogIcon icon)
        {
            return Show(null, text, caption, buttons, icon, MessageDialogStyle.Default);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageDialogButtons buttons, MessageDialogIcon icon)
        {
            return Show(parent, text, caption, buttons, icon, MessageDialogStyle.Default);
        }

        public static DialogResult Show(string text, string caption, MessageDialogButtons buttons, MessageDialogIcon icon, MessageDialogStyle style)
        {
            return Show(null, text, caption, buttons, icon, style);
        }

        public static DialogResult Show(Form parent, string text, string caption, MessageDialogButtons buttons, MessageDialogIcon icon, MessageDialogStyle style)
        {
            return ShowCore(parent, text, caption, buttons, icon, style);
        }

        /// <summary>
        /// Configures a new MessageDialogForm in a fixed order: text and caption layout, icon
        /// layout, colors, icon image, buttons, sizing, then display. Returns the DialogResult that
        /// the clicked button assigns.
        /// </summary>
        internal static DialogResult ShowCore(Form parent, string text, string caption, MessageDialogButtons buttons, MessageDialogIcon icon, MessageDialogStyle style)
        {
            Color accentColor = Color.Empty;
            int buttonCount = 0;
            // Disposed when this method returns, once ShowDialog has given its result.
            using MessageDialogForm dialog = new MessageDialogForm();
            dialog.labelText.Text = text;
            // Only an empty string hides the caption; null is not equal to "" and goes into the
            // label as its text. Without a caption, the text moves up to the caption's top and
            // grows by the caption's height plus 10 to use the freed space.
            if (caption != "")
            {
                dialog.labelCaption.Text = caption;
            }
            else
            {
                dialog.labelCaption.Visible = false;
                dialog.labelText.Top = dialog.labelCaption.Top;
                dialog.labelText.Height += dialog.labelCaption.Height + 10;
            }
            // Without an icon, the caption and text move left to the icon's x of 23. The text is
            // widened to the form width minus padding and label margins, and its anchoring keeps
            // that gap when the width changes later.
            if (icon == MessageDialogIcon.None)
            {
                dialog.iconBox.Visible = false;
                dialog.labelCaption.Left = dialog.iconBox.Left;
                dialog.labelText.Left = dialog.iconBox.Left;
                dialog.labelText.Width = dialog.Width - (dialog.Padding.Right + dialog.Padding.Left + dialog.labelText.Margin.Right + dialog.labelText.Margin.Left);
            }
            // The accent follows the icon; None and any other value get DodgerBlue.
            if (icon == MessageDialogIcon.Information)
            {
                accentColor = Color.DodgerBlue;
            }
            else if (icon == MessageDialogIcon.Question)
            {
                accentColor = Color.MediumPurple;
            }
            else if (icon == MessageDialogIcon.Error)
            {
                accentColor = Color.OrangeRed;
            }
            else if (icon == MessageDialogIcon.Warning)
            {
                accentColor = Color.DarkOrange;
            }
            else
            {
                accentColor = Color.DodgerBlue;
            }
            // Default paints the whole window in the accent with light text, while Light and Dark
            // use neutral backgrounds and keep the accent for the icon and the default button. Any
            // other style value leaves the form's own colors.
            if (style == MessageDialogStyle.Default)
            {
                dialog.BackColor = accentColor;
                dialog.ForeColor = Color.WhiteSmoke;
                dialog.BorderColor = Color.FromArgb(120, 255, 255, 255);
            }
            else if (style == MessageDialogStyle.Light)
            {
                dialog.BackColor = Color.White;
                dialog.ForeColor = Color.FromArgb(30, 30, 30);
                dialog.BorderColor = Color.White;
            }
            else if (style == MessageDialogStyle.Dark)
            {
                dialog.BackColor = Color.FromArgb(37, 37, 38);
                dialog.ForeColor = Color.WhiteSmoke;
                dialog.BorderColor = Color.FromArgb(50, 255, 255, 255);
            }
            // In Default style the icon is used as stored, white on the accent background. In
            // Light and Dark, its exactly-white pixels are recolored to the accent so it shows on
            // a white or dark background.
            if (icon != MessageDialogIcon.None)
            {
                if (style == MessageDialogStyle.Default)
                {
                    dialog.iconBox.Image = GetIcon(icon, dialog.iconBox.Size, Color.White, accentColor, false);
                }
                else
                {
                    dialog.iconBox.Image = GetIcon(icon, dialog.iconBox.Size, Color.White, accentColor, true);
                }
            }
            // Each set fills the buttons from button1 (rightmost) leftward and hides the unused
            // ones. The handlers set DialogResult, which ends ShowDialog and becomes this method's
            // return value.
            if (buttons == MessageDialogButtons.OK)
            {
                buttonCount = 1;
                dialog.button1.Text = "&OK";
                dialog.button1.Click += (sender, args) => dialog.DialogResult = DialogResult.OK;
                dialog.button2.Visible = false;
                dialog.button3.Visible = false;
            }
            else if (buttons == MessageDialogButtons.OKCancel)
            {
                buttonCount = 2;
                dialog.button2.Text = "&OK";
                dialog.button2.Click += (sender, args) => dialog.DialogResult = DialogResult.OK;
                dialog.button1.Text = "&Cancel";
                dialog.button1.Click += (sender, args) => dialog.DialogResult = DialogResult.Cancel;
                dialog.button3.Visible = false;
            }
            else if (buttons == MessageDialogButtons.YesNo)
            {
                buttonCount = 2;
                dialog.button2.Text = "&Yes";
                dialog.button2.Click += (sender, args) => dialog.DialogResult = DialogResult.Yes;
                dialog.button1.Text = "&No";
                dialog.button1.Click += (sender, args) => dialog.DialogResult = DialogResult.No;
                dialog.button3.Visible = false;
            }
            else if (buttons == MessageDialogButtons.YesNoCancel)
            {
                buttonCount = 3;
                dialog.button3.Text = "&Yes";
                dialog.button3.Click += (sender, args) => dialog.DialogResult = DialogResult.Yes;
                dialog.button2.Text = "&No";
                dialog.button2.Click += (sender, args) => dialog.DialogResult = DialogResult.No;
                dialog.button1.Text = "&Cancel";
                dialog.button1.Click += (sender, args) => dialog.DialogResult = DialogResult.Cancel;
            }
            else if (buttons == MessageDialogButtons.RetryCancel)
            {
                buttonCount = 2;
                dialog.button2.Text = "&Retry";
                dialog.button2.Click += (sender, args) => dialog.DialogResult = DialogResult.Retry;
                dialog.button1.Text = "&Cancel";
                dialog.button1.Click += (sender, args) => dialog.DialogResult = DialogResult.Cancel;
                dialog.button3.Visible = false;
            }
            else if (buttons == MessageDialogButtons.AbortRetryIgnore)
            {
                buttonCount = 3;
                dialog.button3.Text = "&Abort";
                dialog.button3.Click += (sender, args) => dialog.DialogResult = DialogResult.Abort;
                dialog.button2.Text = "&Retry";
                dialog.button2.Click += (sender, args) => dialog.DialogResult = DialogResult.Retry;
                dialog.button1.Text = "&Ignore";
                dialog.button1.Click += (sender, args) => dialog.DialogResult = DialogResult.Ignore;
            }
            // The default button is the leftmost visible one, which holds the first choice of each
            // set (OK, Yes, Retry or Abort): one button gives button1, two give button2, and three
            // give button3.
            Guna2Button defaultButton = dialog.button1;
            if (buttonCount == 2)
            {
                defaultButton = dialog.button2;
            }
            else if (buttonCount == 3)
            {
                defaultButton = dialog.button3;
            }
            // All three buttons get the same bold font and border, hidden ones included, so the
            // loop needs no visibility check.
            foreach (Guna2Button button in new Guna2Button[] { dialog.button1, dialog.button2, dialog.button3 })
            {
                Font designerFont = button.Font;
                button.Font = new Font(dialog.button3.Font.Name, dialog.button3.Font.Size, FontStyle.Bold);
                designerFont.Dispose();
                button.BorderThickness = 1;
                button.IndicateFocus = true;
                if (style == MessageDialogStyle.Default)
                {
                    button.FillColor = accentColor;
                    button.BorderColor = Color.FromArgb(30, 255, 255, 255);
                    // The focus highlight is the accent mixed half with white; for DodgerBlue that
                    // is about (142,199,255).
                    button.FocusedColor = ColorHelper.MixByPercent(50, accentColor, Color.White);
                }
                else if (style == MessageDialogStyle.Light)
                {
                    button.FillColor = Color.Gainsboro;
                    button.ForeColor = Color.DimGray;
                    button.BorderColor = Color.FromArgb(20, 0, 0, 0);
                    button.FocusedColor = Color.FromArgb(0, 255, 255, 255);
                }
                else
                {
                    button.FillColor = Color.FromArgb(20, 255, 255, 255);
                    button.BorderColor = Color.FromArgb(20, 0, 0, 0);
                    button.FocusedColor = Color.FromArgb(80, 255, 255, 255);
                }
            }
            // Outside Default style, only the default button takes the accent fill, white text and
            // a border of 80 percent accent and 20 percent white, so it stands out from the
            // neutral buttons.
            if (style != MessageDialogStyle.Default)
            {
                defaultButton.FillColor = accentColor;
                defaultButton.ForeColor = Color.White;
                defaultButton.BorderColor = ColorHelper.MixByPercent(20, accentColor, Color.White);
                defaultButton.FocusedColor = Color.White;
            }
            defaultButton.Select();
            defaultButton.Focus();
            Size screenSize = Screen.FromPoint(Cursor.Position).Bounds.Size;
            SizeF textSize = ColorHelper.MeasureText(text, dialog.labelText.Font);
            // Limits come before Height and Width so those get clamped. For example, a
            // labelText.Top of 47 and text measuring 400×16 ask for a height of 143 and a width of
            // 500. The 150 minimum raises the height, and on a 1920-wide screen the 640 maximum
            // leaves the width as is. Longer text wraps inside labelText once the width hits the
            // cap.
            dialog.MinimumSize = new Size(298, 150);
            dialog.MaximumSize = new Size(screenSize.Width / 3, screenSize.Height - 100);
            dialog.Height = dialog.labelText.Top + (int)textSize.Height + 80;
            dialog.Width = (int)textSize.Width + 100;
            FormStyler.Apply(dialog);
            // A minimized parent gets no overlay, and the dialog keeps its center-screen start
            // position. Otherwise ShowOverlay places the dialog over the parent before the modal
            // loop starts.
            if (parent != null)
            {
                if (parent.WindowState != FormWindowState.Minimized)
                {
                    ShowOverlay(parent, dialog, 0.65f, 5, true);
                }
                return dialog.ShowDialog(parent);
            }
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Picks the stored image for icon. With recolor, it draws the image scaled to size into a
        /// new bitmap, swapping only pixels exactly equal to colorOriginal for colorNew. Without
        /// recolor, the stored image is returned as is and the PictureBox's Zoom mode scales it.
        /// </summary>
        private static Image GetIcon(MessageDialogIcon icon, Size size, Color colorOriginal, Color colorNew, bool recolor = false)
        {
            Image image = null;
            // None has no case and leaves image null; ShowCore only calls this for other icons.
            switch (icon)
            {
                case MessageDialogIcon.Information:
                    image = Properties.Resources.infomarion;
                    break;
                case MessageDialogIcon.Question:
                    image = Properties.Resources.question;
                    break;
                case MessageDialogIcon.Error:
                    image = Properties.Resources.error;
                    break;
                case MessageDialogIcon.Warning:
                    image = Properties.Resources.warning;
                    break;
            }
            if (recolor)
            {
                Bitmap bitmap = new Bitmap(size.Width, size.Height);
                Graphics graphics = Graphics.FromImage(bitmap);
                try
                {
                    ImageAttributes imageAttr = new ImageAttributes();
                    try
                    {
                        imageAttr.SetRemapTable(new ColorMap[1]
                        {
                        new ColorMap
                        {
                            OldColor = colorOriginal,
                            NewColor = colorNew
                        }
                        }, ColorAdjustType.Bitmap);
                        graphics.DrawImage(image, new Rectangle(0, 0, size.Width, size.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttr);
                    }
                    finally
                    {
                        imageAttr.Dispose();
                    }
                }
                finally
                {
                    graphics.Dispose();
                }
                image.Dispose();
                return bitmap;
            }
            return image;
        }

        /// <summary>
        /// Covers owner with a borderless, disabled layer and centers dialog on it. ShowCore passes
        /// isWatermark as true, which gives a white layer at 10 percent opacity; the opacity
        /// argument only applies to the black variant.
        /// </summary>
        private static void ShowOverlay(Form owner, Form dialog, float opacity = 0.65f, int offset = 5, bool isWatermark = true)
        {
            Form overlay = new Form();
            overlay.ControlBox = false;
            overlay.FormBorderStyle = FormBorderStyle.None;
            overlay.AllowTransparency = true;
            overlay.ShowInTaskbar = false;
            overlay.StartPosition = FormStartPosition.Manual;
            // Copying owner's Region gives the layer the same shape when owner is not rectangular;
            // a null region leaves it rectangular.
            overlay.Region = owner.Region;
            if (isWatermark)
            {
                overlay.BackColor = Color.White;
                overlay.Opacity = 0.1f;
            }
            else
            {
                overlay.BackColor = Color.Black;
                overlay.Opacity = opacity;
                overlay.TopMost = owner.TopMost;
            }
            overlay.Size = owner.Size;
            overlay.Location = owner.Location;
            // For a framed owner, the layer is shifted 7 pixels right and trimmed 14 in width and
            // 7 in height, keeping it inside the left, right and bottom frame edges.
            if (owner.FormBorderStyle != FormBorderStyle.None)
            {
                overlay.Location = new Point(overlay.Location.X + 7, overlay.Location.Y);
                overlay.Width -= 14;
                overlay.Height -= 7;
            }
            // Disabled so it never takes input; if it is activated anyway, activation is passed on
            // to the dialog.
            overlay.Enabled = false;
            overlay.Owner = owner;
            overlay.Activated += (sender, e) => dialog.Activate();
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Owner = owner;
            // Centers dialog on the layer and lifts it by offset. For example, a layer at
            // (100,100) sized 800×600 with a 400×150 dialog and offset 5 gives (300, 320).
            dialog.Location = new Point(overlay.Location.X + overlay.Width / 2 - dialog.Width / 2, overlay.Location.Y + overlay.Height / 2 - dialog.Height / 2 - offset);
            // Closing the dialog removes the layer and hands activation back to owner.
            dialog.FormClosed += (sender, e) =>
            {
                overlay.Dispose();
                owner.Activate();
            };
            // The layer is shown non-modally here, and the caller then opens the dialog with
            // ShowDialog, so the layer is already beneath it.
            overlay.Show();
        }
    }
}
