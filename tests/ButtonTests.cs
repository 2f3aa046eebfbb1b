using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;
using Xunit;

// The four buttons, the control box and their designers, tried on a real form under Xvfb.
public class ButtonTests
{
	static readonly Color Fill = Color.FromArgb(0, 90, 200), Fill2 = Color.FromArgb(250, 40, 40), Hover = Color.FromArgb(20, 180, 60),
		Fore = Color.FromArgb(255, 255, 0), Border = Color.FromArgb(120, 0, 120), Pic = Color.FromArgb(0, 255, 255);

	// Calls a protected Control handler (OnMouseEnter, OnMouseDown, ...) as the window would.
	static void On(Control c, string handler) =>
		typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });

	static void Press(Control c, string handler) =>
		typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0) });

	static void Set(object o, string name, object value) => TypeDescriptor.GetProperties(o)[name].SetValue(o, value);

	// A left click as the window delivers it: button down and up through WndProc.
	static void Click(Control c, int x = 10, int y = 10)
	{
		var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (int msg in new[] { 0x201, 0x202 })
			wndProc.Invoke(c, new object[] { Message.Create(c.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((y << 16) | x)) });
	}

	// Pumps messages until done holds or ms have passed; animations tick once a pump round.
	static bool Until(Func<bool> done, int ms = 3000)
	{
		for (var end = DateTime.UtcNow.AddMilliseconds(ms); !done() && DateTime.UtcNow < end;) TestSupport.Pump(15);
		return done();
	}

	static Bitmap Solid(Color c)
	{
		var bmp = new Bitmap(20, 20);
		using (var g = Graphics.FromImage(bmp)) g.Clear(c);
		return bmp;
	}

	static Control Make(string kind)
	{
		switch (kind)
		{
			case "Button": return new Guna2Button();
			case "Tile": return new Guna2TileButton { Size = new Size(180, 120) };
			case "Gradient": return new Guna2GradientButton { FillColor2 = Fill2 };
			default: return new Guna2CircleButton { Size = new Size(120, 120) };
		}
	}

	static void Dye(Control c)
	{
		Set(c, "FillColor", Fill); Set(c, "BorderColor", Border); Set(c, "BorderThickness", 3); Set(c, "Image", Solid(Pic));
		c.ForeColor = Fore; c.Text = "WWWW"; c.Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold);
	}

	static int Near(Color a, Color b) => Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B);

	// Each button paints its fill (a gradient, a circle), border, image and text.
	[Theory]
	[InlineData("Button")]
	[InlineData("Tile")]
	[InlineData("Gradient")]
	[InlineData("Circle")]
	public void PaintsFillBorderImageAndText(string kind)
	{
		var c = Make(kind);
		Dye(c);
		TestSupport.Show(c, form =>
		{
			using (var bmp = TestSupport.Capture(c))
			{
				Assert.True(TestSupport.Count(bmp, Fore) > 20, "text");
				Assert.True(TestSupport.Count(bmp, Pic) > 100, "image");
				Assert.True(TestSupport.Count(bmp, Border) > 30, "border");
				if (kind == "Gradient")
				{
					Assert.True(Near(bmp.GetPixel(5, c.Height / 2), Fill) < 40, "gradient starts at FillColor");
					Assert.True(Near(bmp.GetPixel(c.Width - 5, c.Height / 2), Fill2) < 40, "gradient ends at FillColor2");
				}
				else
				{
					Assert.True(TestSupport.Count(bmp, Fill) > 1000, "fill");
					if (kind == "Circle")
						Assert.Equal(form.BackColor.ToArgb(), bmp.GetPixel(1, 1).ToArgb());
				}
			}
		});
	}

	// Hover shows HoverState's fill at once, or blends to it when Animated; a press then grows a
	// ripple from the pressed point, which is gone once its animation ends.
	[Theory]
	[InlineData("Button")]
	[InlineData("Gradient")]
	[InlineData("Circle")]
	public void HoverBlendsToHoverColourAndClickRipples(string kind)
	{
		var c = Make(kind);
		Set(c, "FillColor", Fill);
		var hover = TypeDescriptor.GetProperties(c)["HoverState"].GetValue(c);
		Set(hover, "FillColor", Hover);
		if (kind == "Gradient") { Set(c, "FillColor2", Fill); Set(hover, "FillColor2", Hover); }
		TestSupport.Show(c, form =>
		{
			int y = c.Height / 2, x = c.Width - 8;
			Func<Color> right = () => { using (var b = TestSupport.Capture(c)) return b.GetPixel(x, y); };
			On(c, "OnMouseEnter");
			TestSupport.Pump(50);
			Assert.Equal(Hover.ToArgb(), right().ToArgb());
			// A HoverState change while hovering shows at once.
			foreach (var colour in new[] { Fore, Hover })
			{
				Set(hover, "FillColor", colour);
				if (kind == "Gradient") Set(hover, "FillColor2", colour);
				TestSupport.Pump(50);
				Assert.Equal(colour.ToArgb(), right().ToArgb());
			}
			On(c, "OnMouseLeave");
			TestSupport.Pump(50);
			Assert.Equal(Fill.ToArgb(), right().ToArgb());

			Set(c, "Animated", true);
			On(c, "OnMouseEnter");
			bool between = false;
			Assert.True(Until(() =>
			{
				var now = right().ToArgb();
				between |= now != Fill.ToArgb() && now != Hover.ToArgb();
				return now == Hover.ToArgb();
			}));
			Assert.True(between, "blends through colours between fill and hover");

			Click(c, 8, y);
			TestSupport.Pump(60);
			using (var b = TestSupport.Capture(c))
				Assert.True(Near(b.GetPixel(8, y), b.GetPixel(x, y)) > 20, "ripple at the pressed point only");
			Assert.True(Until(() => { using (var b = TestSupport.Capture(c)) return b.GetPixel(8, y) == b.GetPixel(x, y); }), "ripple ends");
		});
	}

	// A click raises Click; Enter on a dialog whose AcceptButton is the button ends it with the
	// button's DialogResult.
	[Theory]
	[InlineData("Button")]
	[InlineData("Gradient")]
	[InlineData("Circle")]
	public void ClickRaisesClickAndAcceptButtonReturnsDialogResult(string kind)
	{
		var c = Make(kind);
		int clicks = 0;
		c.Click += (s, e) => clicks++;
		TestSupport.Show(c, form => { Click(c); Assert.Equal(1, clicks); });

		c = Make(kind);
		Set(c, "DialogResult", DialogResult.Yes);
		using (var form = new Form { StartPosition = FormStartPosition.Manual })
		using (var watchdog = new Timer { Interval = 3000 })
		{
			form.Controls.Add(c);
			form.AcceptButton = (IButtonControl)c;
			watchdog.Tick += (s, e) => form.Close();
			form.Shown += (s, e) =>
			{
				watchdog.Start();
				var enter = Message.Create(form.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
				form.PreProcessMessage(ref enter);
			};
			Assert.Equal(DialogResult.Yes, form.ShowDialog());
		}
	}

	// Toggle flips Checked on each click and paints CheckedState; a radio click checks it and
	// unchecks every checked sibling button, of whatever kind.
	[Fact]
	public void ToggleFlipsAndRadioUnchecksSiblings()
	{
		var toggle = new Guna2Button { ButtonMode = ButtonMode.ToogleButton, FillColor = Fill };
		toggle.CheckedState.FillColor = Hover;
		TestSupport.Show(toggle, form =>
		{
			Click(toggle);
			TestSupport.Pump(50);
			Assert.True(toggle.Checked);
			using (var b = TestSupport.Capture(toggle)) Assert.Equal(Hover.ToArgb(), b.GetPixel(3, 3).ToArgb());
			Click(toggle);
			Assert.False(toggle.Checked);
		});

		var a = new Guna2Button { ButtonMode = ButtonMode.RadioButton, Location = new Point(0, 0) };
		var b2 = new Guna2GradientButton { ButtonMode = ButtonMode.RadioButton, Location = new Point(0, 50) };
		var c = new Guna2CircleButton { ButtonMode = ButtonMode.RadioButton, Location = new Point(190, 0), Size = new Size(60, 60) };
		var panel = new Panel { Size = new Size(300, 200) };
		panel.Controls.AddRange(new Control[] { a, b2, c });
		TestSupport.Show(panel, form =>
		{
			foreach (Control pick in new Control[] { a, b2, c, a })
			{
				Click(pick);
				Click(pick);
				Assert.Equal(new[] { pick == a, pick == b2, pick == c }, new[] { a.Checked, b2.Checked, c.Checked });
			}
		});
	}

	// Disabled, the button paints DisabledState's grey fill and text colour, whatever the hover.
	[Theory]
	[InlineData("Button")]
	[InlineData("Gradient")]
	[InlineData("Circle")]
	public void DisabledPaintsDisabledColours(string kind)
	{
		var c = Make(kind);
		Dye(c);
		c.Enabled = false;
		TestSupport.Show(c, form =>
		{
			On(c, "OnMouseEnter");
			TestSupport.Pump(50);
			using (var b = TestSupport.Capture(c))
			{
				Assert.True(TestSupport.Count(b, Color.FromArgb(169, 169, 169)) > 1000, "grey fill");
				Assert.True(TestSupport.Count(b, Color.FromArgb(141, 141, 141)) > 20, "grey text");
				Assert.Equal(0, TestSupport.Count(b, Fill) + TestSupport.Count(b, Fore));
			}
		});
	}

	// A see-through button shows a sibling behind it where that sibling lies, and the form elsewhere.
	[Fact]
	public void SeeThroughButtonShowsTheSiblingBehindItInPlace()
	{
		var c = new Guna2Button { Bounds = new Rectangle(50, 50, 100, 40), FillColor = Color.Transparent, Text = "", UseTransparentBackground = true };
		TestSupport.Show(c, form =>
		{
			form.Controls.Add(new Panel { Bounds = new Rectangle(30, 30, 60, 40), BackColor = Fill2 });
			c.Invalidate();
			TestSupport.Pump();
			using (var b = TestSupport.Capture(c))
			{
				Assert.Equal(Fill2.ToArgb(), b.GetPixel(5, 5).ToArgb());
				Assert.Equal(form.BackColor.ToArgb(), b.GetPixel(45, 5).ToArgb());
				Assert.Equal(form.BackColor.ToArgb(), b.GetPixel(70, 30).ToArgb());
			}
		});
	}

	// AutoSize (DefaultAutoSize in the grid) fits the button to its text, and follows it.
	[Theory]
	[InlineData("Button")]
	[InlineData("Gradient")]
	[InlineData("Circle")]
	public void AutoSizeFitsText(string kind)
	{
		var c = Make(kind);
		c.Text = "Go";
		Set(c, "DefaultAutoSize", true);
		var size = TextRenderer.MeasureText("Go", c.Font);
		Assert.InRange(c.Width, size.Width + 10, size.Width + 40);
		Assert.InRange(c.Height, size.Height + 5, size.Height + 15);
		int w = c.Width;
		c.Text = "Go on and on";
		Assert.True(c.Width > w + 30);
	}

	// A click minimizes, maximizes then restores, or closes the form that holds the box; with
	// CustomClick on, only the Click handlers run. The form is an MDI child, whose window state
	// Mono keeps itself: under Xvfb no window manager acts on a top-level form's state.
	[Theory]
	[InlineData(ControlBoxType.MinimizeBox)]
	[InlineData(ControlBoxType.MaximizeBox)]
	[InlineData(ControlBoxType.CloseBox)]
	public void ControlBoxClickActsOnItsForm(ControlBoxType type)
	{
		foreach (bool custom in new[] { false, true })
			using (var parent = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(400, 300), IsMdiContainer = true })
			{
				var form = new Form { MdiParent = parent, StartPosition = FormStartPosition.Manual, ClientSize = new Size(300, 200) };
				var box = new Guna2ControlBox { ControlBoxType = type, CustomClick = custom, Location = new Point(200, 0) };
				int clicks = 0;
				bool closed = false;
				box.Click += (s, e) => clicks++;
				form.FormClosed += (s, e) => closed = true;
				form.Controls.Add(box);
				parent.Show();
				form.Show();
				TestSupport.Pump();
				Click(box);
				TestSupport.Pump(100);
				Assert.Equal(1, clicks);
				var expected = custom || type == ControlBoxType.CloseBox ? FormWindowState.Normal
					: type == ControlBoxType.MinimizeBox ? FormWindowState.Minimized : FormWindowState.Maximized;
				Assert.Equal(expected, form.WindowState);
				Assert.Equal(!custom && type == ControlBoxType.CloseBox, closed);
				if (type == ControlBoxType.MaximizeBox && !custom)
				{
					Click(box);
					TestSupport.Pump(100);
					Assert.Equal(FormWindowState.Normal, form.WindowState);
				}
			}
	}

	// Hovering the box shows HoverState's fill and icon colours, at once or blended in.
	[Fact]
	public void ControlBoxHoverShowsHoverStateColours()
	{
		var box = new Guna2ControlBox { ControlBoxType = ControlBoxType.MinimizeBox, FillColor = Fill, IconColor = Fore, Size = new Size(60, 40) };
		box.HoverState.FillColor = Hover;
		box.HoverState.IconColor = Pic;
		TestSupport.Show(box, form =>
		{
			foreach (bool animated in new[] { false, true })
			{
				box.Animated = animated;
				Func<Color, Color, bool> shows = (fill, icon) =>
				{
					using (var b = TestSupport.Capture(box))
						return TestSupport.Count(b, fill) > 1500 && TestSupport.Count(b, icon) > 5;
				};
				Assert.True(shows(Fill, Fore));
				On(box, "OnMouseEnter");
				Assert.True(Until(() => shows(Hover, Pic)), "hover colours");
				// A press blends the hover fill 30 % towards PressedColor (black); the release
				// returns to the hover look.
				Press(box, "OnMouseDown");
				Assert.True(Until(() => shows(Color.FromArgb(14, 126, 42), Pic)), "pressed colour");
				Press(box, "OnMouseUp");
				Assert.True(Until(() => shows(Hover, Pic)), "hover colours after the press");
				On(box, "OnMouseLeave");
				Assert.True(Until(() => shows(Fill, Fore)), "normal colours again");
			}
		});
	}

	// In Mono's design surface, the designer the host makes for the button offers its smart-tag
	// items; setting each item changes the control's property and the host hears of the change.
	[Theory]
	[InlineData(typeof(Guna2CircleButton))]
	[InlineData(typeof(Guna2GradientButton))]
	public void DesignerSmartTagItemsSetTheControl(Type type)
	{
		using (var surface = new DesignSurface(typeof(Form)))
		{
			var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
			var changes = (IComponentChangeService)surface.GetService(typeof(IComponentChangeService));
			var c = (Control)host.CreateComponent(type);
			var list = ((ComponentDesigner)host.GetDesigner(c)).ActionLists[0];
			var items = list.GetSortedActionItems().OfType<DesignerActionPropertyItem>().ToList();
			Assert.True(items.Count > 10);
			var changed = new System.Collections.Generic.List<string>();
			changes.ComponentChanged += (s, e) => { if (e.Component == c) changed.Add(e.Member.Name); };
			foreach (var item in items)
			{
				var p = TypeDescriptor.GetProperties(list)[item.MemberName];
				object old = p.GetValue(list), value;
				if (old is bool flag) value = !flag;
				else if (old is int n) value = n + 3;
				else if (old is Color) value = Color.FromArgb(1, 2, 3);
				else if (old is string text) value = text + "x";
				else if (old is Font font) value = new Font(font.FontFamily, font.Size + 2);
				else value = Enum.GetValues(p.PropertyType).Cast<object>().First(v => !v.Equals(old));
				changed.Clear();
				p.SetValue(list, value);
				Assert.Equal(value, p.GetValue(list));
				Assert.Single(changed);
			}
		}
	}
}
