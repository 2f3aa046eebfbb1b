/*
 * Tests the panels, separators, chip, picture boxes, shapes and image buttons by showing them on a
 * real form and reading back the pixels that TestSupport.Capture returns. Show adds the controls
 * to a form painted Back, runs TestSupport.Pump, then calls the test's check before the form is
 * disposed. Raise calls protected handlers by reflection and pumps afterwards, so a check that
 * follows sees the repaint. Set and Get reach properties by name, so one loop can drive several
 * control types that share a property but no base class.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;
using Xunit;

// The panels, separators, chip, pictures, shapes and image buttons, each shown on a real form.
public class CoreControlsTests
{
	/// <summary>
	/// The colours are far apart, so a pixel check compares exact values; Back is the form's
	/// colour, so a pixel that equals it lies outside the control's painted shape.
	/// </summary>
	static readonly Color Back = Color.FromArgb(250, 250, 250), Fill = Color.FromArgb(30, 160, 90),
		Edge = Color.FromArgb(200, 40, 40), Extra = Color.FromArgb(40, 40, 200), Ink = Color.FromArgb(250, 200, 0);

	// Shows the controls on a form painted Back, then runs check.
	static void Show(Action<Form> check, params Control[] controls)
	{
		// With ClientSize 320x240 every test lays its controls inside that area; disposing the
		// form also disposes the controls it holds.
		using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(320, 240), BackColor = Back })
		{
			form.Controls.AddRange(controls);
			form.Show();
			TestSupport.Pump(300);
			check(form);
		}
	}

	/// <summary>
	/// GetProperty looks on the runtime type; a property name the type lacks gives null and so a
	/// NullReferenceException rather than a failed assertion.
	/// </summary>
	static void Set(object o, string name, object value) => o.GetType().GetProperty(name).SetValue(o, value);
	static object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);

	// Calls a protected handler as the control's own message handling would.
	static void Raise(Control c, string handler, EventArgs e)
	{
		c.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
		TestSupport.Pump(100);
	}

	/// <summary>
	/// Rebuilding the colour from its ARGB value gives an unnamed Color, so Assert.Equal against
	/// the FromArgb constants compares the channels alone.
	/// </summary>
	static Color At(Control c, int x, int y)
	{
		using (var bmp = TestSupport.Capture(c))
			return Color.FromArgb(bmp.GetPixel(x, y).ToArgb());
	}

	static Bitmap Solid(Color c, int size = 64)
	{
		var bmp = new Bitmap(size, size);
		using (var g = Graphics.FromImage(bmp))
			g.Clear(c);
		return bmp;
	}

	[Fact]
	public void PanelsPaintFillRoundedBorderCustomBorderAndCaption()
	{
		var gradient = new Guna2CustomGradientPanel { FillColor2 = Fill, FillColor3 = Fill, FillColor4 = Fill };
		var box = new Guna2GroupBox { Text = "WWWWWW", ForeColor = Ink, Font = new Font(FontFamily.GenericSansSerif, 12f) };
		Control[] panels = { new Guna2Panel(), gradient, new Guna2ContainerControl(), box };
		for (int i = 0; i < panels.Length; i++)
		{
			var p = panels[i];
			// Lays the four 140x105 panels out in a 2x2 grid: i = 0 at (10,10), 1 at (160,10), 2
			// at (10,125), 3 at (160,125).
			p.Bounds = new Rectangle(10 + (i % 2) * 150, 10 + (i / 2) * 115, 140, 105);
			Set(p, "FillColor", Fill);
			Set(p, "BorderRadius", 20);
			Set(p, "BorderThickness", 3);
			Set(p, "BorderColor", Edge);
			Set(p, "CustomBorderColor", Extra);
			Set(p, "CustomBorderThickness", new Padding(0, 0, 0, 8));
		}
		// A 40-pixel top band for the group box leaves room for its caption, which is looked for
		// in the top 40 rows below.
		box.CustomBorderThickness = new Padding(0, 40, 0, 8);
		Show(form =>
		{
			foreach (var p in panels)
			{
				// (70,60) lies inside the fill, (1,50) on the 3-pixel left border, and (70,101) in
				// the 8-pixel bottom custom border (rows 97 to 104); (0,0) and (1,104) fall
				// outside the radius-20 corners.
				Assert.Equal(Fill, At(p, 70, 60));
				Assert.Equal(Edge, At(p, 1, 50));
				Assert.Equal(Extra, At(p, 70, 101));
				Assert.Equal(Back, At(p, 0, 0));
				Assert.Equal(Back, At(p, 1, 104));
			}
			using (var bmp = TestSupport.Capture(box))
			using (var band = bmp.Clone(new Rectangle(0, 0, 140, 40), bmp.PixelFormat))
				Assert.True(TestSupport.Count(band, Ink) > 20);
			// The gradient runs from FillColor at the left towards FillColor4 at the right.
			gradient.FillColor4 = Extra;
			TestSupport.Pump(100);
			Color left = At(gradient, 12, 50), right = At(gradient, 128, 50);
			// Fill is (30,160,90) and Extra (40,40,200), so a gradient towards Extra gains blue
			// and loses green from left to right.
			Assert.True(right.B > left.B + 40 && right.G < left.G, left + " " + right);
		}, panels);
	}

	[Fact]
	public void GradientPanelOfOneColourShowsItUpToItsEdges()
	{
		var panel = new Guna2CustomGradientPanel { Bounds = new Rectangle(10, 10, 120, 60), FillColor = Fill, FillColor2 = Fill, FillColor3 = Fill, FillColor4 = Fill };
		Show(form =>
		{
			// Each point sits 2 or 3 pixels in from one edge, so a gradient that stopped short of
			// the border would show Back there.
			foreach (var p in new[] { new Point(2, 30), new Point(117, 30), new Point(60, 2), new Point(60, 57) })
				Assert.Equal(Fill, At(panel, p.X, p.Y));
			// At quality 100 the gradient follows the size, down to none, as when a form is minimized.
			panel.Quality = 100;
			// Zero width and then zero height are set in turn; the test expects the panel to come
			// through both and to fill its corner again once its size returns.
			panel.Size = new Size(0, 60);
			panel.Size = new Size(120, 0);
			TestSupport.Pump(100);
			panel.Size = new Size(120, 60);
			TestSupport.Pump(100);
			Assert.Equal(Fill, At(panel, 117, 57));
		}, panel);
	}

	[Fact]
	public void ShadowShowsOnParent()
	{
		var panel = new Guna2Panel { Bounds = new Rectangle(60, 60, 100, 60), FillColor = Fill };
		panel.ShadowDecoration.Shadow = new Padding(10);
		panel.ShadowDecoration.Depth = 120;
		panel.ShadowDecoration.Enabled = true;
		Show(form =>
		{
			TestSupport.Pump(400);
			form.Invalidate();
			TestSupport.Pump(200);
			// The panel spans rows 60 to 119 and the shadow pads it by 10, so (110,125) lies in
			// the shadow and must be darker than Back, while (110,150) lies beyond it.
			Color below = At(form, 110, 125);
			Assert.True(below.R < Back.R - 10, below.ToString());
			Assert.Equal(Back, At(form, 110, 150));
			// A rebuild after a resize lets go of the old shadow image.
			var cache = panel.ShadowDecoration.GetType().GetField("_Bitmap", BindingFlags.Instance | BindingFlags.NonPublic);
			var old = (Bitmap)cache.GetValue(panel.ShadowDecoration);
			panel.Width = 120;
			TestSupport.Pump(200);
			Assert.NotSame(old, cache.GetValue(panel.ShadowDecoration));
			// A disposed GDI+ Bitmap throws ArgumentException when its Width is read, so this
			// asserts that the old image was disposed and not merely dropped.
			Assert.Throws<ArgumentException>(() => old.Width);
		}, panel);
	}

	[Fact]
	public void ShadowFollowsOwnerWhenFormShownLaterAndOnHideOrDisable()
	{
		var panel = new Guna2Panel { Bounds = new Rectangle(60, 60, 100, 60), FillColor = Fill };
		panel.ShadowDecoration.Shadow = new Padding(10);
		panel.ShadowDecoration.Depth = 120;
		panel.ShadowDecoration.Enabled = true;
		using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(320, 240), BackColor = Back })
		{
			form.Controls.Add(panel);
			// Waits before Show, with the panel already added, so the shadow must appear once the
			// form is shown later.
			System.Threading.Thread.Sleep(400);
			form.Show();
			TestSupport.Pump(300);
			Assert.NotEqual(Back, At(form, 110, 125));
			panel.Visible = false;
			TestSupport.Pump(200);
			Assert.Equal(Back, At(form, 110, 125));
			panel.Visible = true;
			TestSupport.Pump(200);
			Assert.NotEqual(Back, At(form, 110, 125));
			panel.ShadowDecoration.Enabled = false;
			TestSupport.Pump(200);
			Assert.Equal(Back, At(form, 110, 125));
		}
	}

	[Fact]
	public void SeparatorDrawsLineAcrossOrDown()
	{
		var h = new Guna2Separator { Location = new Point(10, 10), FillColor = Edge, FillThickness = 2 };
		var v = new Guna2VSeparator { Location = new Point(250, 10), FillColor = Edge, FillThickness = 2 };
		Show(form =>
		{
			// No size is set, so these are the defaults; the 2-pixel line is expected on the
			// middle row or column (5), with row or column 1 left as Back.
			Assert.Equal(new Size(200, 10), h.Size);
			Assert.Equal(new Size(10, 200), v.Size);
			Assert.Equal(Edge, At(h, 100, 5));
			Assert.Equal(Back, At(h, 100, 1));
			Assert.Equal(Edge, At(v, 5, 100));
			Assert.Equal(Back, At(v, 1, 100));
		}, h, v);
	}

	[Fact]
	public void ChipRemovesItselfWhenCloseMarkClicked()
	{
		var chip = new Guna2Chip { Location = new Point(10, 10), Text = "tag" };
		int clicks = 0;
		chip.Click += (s, e) => clicks++;
		Show(form =>
		{
			// A click on the body is only a click; one on the close mark (drawn at the left) removes the chip.
			Raise(chip, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 120, 20, 0));
			Raise(chip, "OnClick", EventArgs.Empty);
			Assert.Equal(1, clicks);
			Assert.Same(form, chip.Parent);
			Raise(chip, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 8, 20, 0));
			Raise(chip, "OnClick", EventArgs.Empty);
			Assert.Null(chip.Parent);
		}, chip);
	}

	[Fact]
	public void CirclePictureBoxShowsFileImageInCircleElseErrorImage()
	{
		// Writes a 64x64 Edge PNG to the temp folder, so the picture box loads a real file through
		// ImageLocation.
		string path = Path.Combine(Path.GetTempPath(), "circle-test.png");
		using (var bmp = Solid(Edge))
			bmp.Save(path);
		var pic = new Guna2CirclePictureBox { Bounds = new Rectangle(10, 10, 80, 80), SizeMode = PictureBoxSizeMode.StretchImage, ErrorImage = Solid(Extra) };
		Show(form =>
		{
			pic.ImageLocation = path;
			TestSupport.Pump(100);
			Assert.Equal(Edge, At(pic, 40, 40));
			Assert.Equal(Edge, At(pic, 40, 2));
			// (4,4) lies outside the circle inscribed in the 80x80 box, while (40,2) is just
			// inside its top.
			Assert.Equal(Back, At(pic, 4, 4));
			// A path with no file behind it is expected to show ErrorImage, the Extra square.
			pic.ImageLocation = path + ".missing";
			TestSupport.Pump(100);
			Assert.Equal(Extra, At(pic, 40, 40));
		}, pic);
		File.Delete(path);
	}

	[Fact]
	public void CirclePictureBoxPlacesFlipsAndTurnsItsImage()
	{
		// Edge fills only the left 40 columns, so flipping moves it to the right half and a
		// 90-degree turn is expected to move it to the top half.
		var half = new Bitmap(80, 80);
		using (var g = Graphics.FromImage(half))
			g.FillRectangle(new SolidBrush(Edge), 0, 0, 40, 80);
		var pic = new Guna2CirclePictureBox { Bounds = new Rectangle(10, 10, 80, 80), SizeMode = PictureBoxSizeMode.StretchImage, Image = half };
		Show(form =>
		{
			Assert.True(Edge == At(pic, 20, 40) && Edge != At(pic, 60, 40));
			pic.ImageFlip = FlipOrientation.Horizontal;
			TestSupport.Pump(100);
			Assert.True(Edge != At(pic, 20, 40) && Edge == At(pic, 60, 40));
			pic.ImageFlip = FlipOrientation.Normal;
			pic.ImageRotate = 90;
			TestSupport.Pump(100);
			Assert.True(Edge == At(pic, 40, 20) && Edge != At(pic, 40, 60));
			pic.ImageRotate = 0;
			var wide = new Bitmap(80, 40);
			using (var g = Graphics.FromImage(wide))
				g.Clear(Edge);
			pic.Image = wide;
			// Zoom fits the 80x40 image into the 80x80 box as an 80x40 band over rows 20 to 59, so
			// row 15 shows Back and row 40 shows Edge.
			pic.SizeMode = PictureBoxSizeMode.Zoom;
			TestSupport.Pump(100);
			Assert.True(Back == At(pic, 40, 15) && Edge == At(pic, 40, 40));
		}, pic);
		AssertPaintsGiveBackTheirBitmaps(pic);
	}

	// Each paint's control-sized bitmap is given back: 40 paints at 500x500 would hold 40 MB.
	static void AssertPaintsGiveBackTheirBitmaps(Control c)
	{
		// A 500x500 bitmap at 32 bits per pixel is about 1 MB, so 40 paints that each kept one
		// would add about 40 MB.
		c.Size = new Size(500, 500);
		var paint = c.GetType().GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic);
		var proc = System.Diagnostics.Process.GetCurrentProcess();
		using (var bmp = new Bitmap(500, 500))
		using (var g = Graphics.FromImage(bmp))
		{
			long before = proc.WorkingSet64;
			for (int i = 0; i < 40; i++)
				paint.Invoke(c, new object[] { new PaintEventArgs(g, c.ClientRectangle) });
			proc.Refresh();
			// The limit is 20 MiB (20 << 20); long.MinValue as the lower bound lets a shrinking
			// working set pass.
			Assert.InRange(proc.WorkingSet64 - before, long.MinValue, 20L << 20);
		}
	}

	[Fact]
	public void ShapesAndShapesToolDrawEveryShapeType()
	{
		var shapes = new Guna2Shapes { Bounds = new Rectangle(0, 0, 100, 100), FillColor = Fill, BorderColor = Edge };
		var host = new Panel { Bounds = new Rectangle(110, 0, 100, 100) };
		var tool = new Guna2ShapesTool { TargetControl = host, Size = new Size(100, 100), FillColor = Fill, BorderColor = Edge };
		Show(form =>
		{
			var areas = new System.Collections.Generic.HashSet<int>();
			foreach (ShapeType type in Enum.GetValues(typeof(ShapeType)))
			{
				// The control and the tool are set to the same shape on each pass, so their fills
				// can be compared type by type.
				shapes.Shape = tool.Shape = type;
				TestSupport.Pump(100);
				using (Bitmap a = TestSupport.Capture(shapes), b = TestSupport.Capture(host))
				{
					Assert.True(Fill == At(shapes, 50, 50) && Fill == At(host, 50, 50), type.ToString());
					areas.Add(TestSupport.Count(a, Fill));
					// Multiplying the host's counts by 1000 keeps them apart from the control's
					// counts, so the set holds two groups of values that do not mix.
					areas.Add(TestSupport.Count(b, Fill) * 1000);
				}
			}
			// Every shape covers its own area, on the control and on the tool's host alike.
			Assert.Equal(10, areas.Count);
		}, shapes, host);
	}

	[Fact]
	public void ImageButtonSwapsImagesAndClicks()
	{
		Color hover = Color.FromArgb(255, 0, 0), pressed = Color.FromArgb(0, 255, 0), ticked = Color.FromArgb(0, 0, 255);
		var button = new Guna2ImageButton { Location = new Point(10, 10), Image = Solid(Fill) };
		button.HoverState.Image = Solid(hover);
		button.PressedState.Image = Solid(pressed);
		button.CheckedState.Image = Solid(ticked);
		int clicks = 0;
		button.Click += (s, e) => clicks++;
		Show(form =>
		{
			// (32,27) lies inside every 64x64 state image, so the pixel there shows which image is
			// drawn.
			Assert.Equal(Fill, At(button, 32, 27));
			Raise(button, "OnMouseEnter", EventArgs.Empty);
			Assert.Equal(hover, At(button, 32, 27));
			Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 32, 27, 0));
			Assert.Equal(pressed, At(button, 32, 27));
			Raise(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 32, 27, 0));
			Assert.Equal(hover, At(button, 32, 27));
			Raise(button, "OnClick", EventArgs.Empty);
			// A Space key-down is expected to raise Click as the OnClick call did, so the count
			// reaches 2.
			Raise(button, "OnKeyDown", new KeyEventArgs(Keys.Space));
			Assert.Equal(2, clicks);
			button.Checked = true;
			TestSupport.Pump(100);
			Assert.Equal(ticked, At(button, 32, 27));
		}, button);
	}

	[Fact]
	public void ImageRadioButtonUnchecksItsSiblings()
	{
		var buttons = new Guna2ImageRadioButton[3];
		for (int i = 0; i < 3; i++)
		{
			buttons[i] = new Guna2ImageRadioButton { Location = new Point(10 + 30 * i, 10), Image = Solid(Fill, 20) };
			buttons[i].CheckedState.Image = Solid(Edge, 20);
		}
		Show(form =>
		{
			buttons[0].Checked = true;
			Raise(buttons[1], "OnClick", EventArgs.Empty);
			Assert.False(buttons[0].Checked);
			Assert.True(buttons[1].Checked);
			// The first button, now unchecked, must show its plain Fill image again, and the
			// second its CheckedState image.
			Assert.Equal(Fill, At(buttons[0], 12, 12));
			Assert.Equal(Edge, At(buttons[1], 12, 12));
		}, buttons);
		// Disabling the button routes its paint through the disabled look, which must keep within
		// the same memory limit.
		buttons[0].Enabled = false;
		AssertPaintsGiveBackTheirBitmaps(buttons[0]);
	}

	[Fact]
	public void AutoRoundedCornersFollowSizeAndGiveBackTheHandRadius()
	{
		foreach (Control c in new Control[] { new Guna2Panel(), new Guna2ContainerControl(), new Guna2GroupBox(), new Guna2Chip(), new Guna2Button(), new Guna2GradientButton() })
		{
			Set(c, "AutoRoundedCorners", false);
			c.Size = new Size(120, 50);
			Set(c, "BorderRadius", 7);
			Set(c, "AutoRoundedCorners", true);
			// The expected radii equal half the shorter side less one: 50 gives 24 and, at 40x80,
			// 40 gives 19; the shadow's radius is expected to follow.
			Assert.Equal(24, Get(c, "BorderRadius"));
			c.Size = new Size(40, 80);
			Assert.Equal(19, Get(c, "BorderRadius"));
			Assert.Equal(19, Get(Get(c, "ShadowDecoration"), "BorderRadius"));
			Set(c, "AutoRoundedCorners", false);
			// Turning it off restores the 7 set by hand before it was turned on; the message names
			// the type that failed.
			Assert.True(7.Equals(Get(c, "BorderRadius")), c.GetType().Name);
			// Turning it off while it is already off keeps the radius set by hand.
			Set(c, "BorderRadius", 5);
			Set(c, "AutoRoundedCorners", false);
			Assert.True(5.Equals(Get(c, "BorderRadius")), c.GetType().Name);
		}
	}

	[Fact]
	public void OutOfRangeSettingsAreClamped()
	{
		foreach (Control c in new Control[] { new Guna2Panel(), new Guna2CustomGradientPanel(), new Guna2ContainerControl(), new Guna2GroupBox() })
		{
			Set(c, "BorderRadius", -4);
			// A negative radius is expected to become 0 on each panel type.
			Assert.True(0.Equals(Get(c, "BorderRadius")), c.GetType().Name);
		}
		var shadow = new Guna2Panel().ShadowDecoration;
		shadow.Depth = 300;
		Assert.Equal(255, shadow.Depth);
		shadow.Depth = -5;
		shadow.BorderRadius = -1;
		// A sum of 0 means both the negative depth and the negative radius are expected to be held
		// at 0.
		Assert.Equal(0, shadow.Depth + shadow.BorderRadius);
		var separator = new Guna2Separator { FillThickness = 3 };
		// A thickness of 0 is expected to be refused, so the earlier 3 stays.
		separator.FillThickness = 0;
		Assert.Equal(3, separator.FillThickness);
		var pic = new Guna2CirclePictureBox { ImageRotate = 90 };
		// 400 is expected to give 0 rather than the previous 90.
		pic.ImageRotate = 400;
		Assert.Equal(0f, pic.ImageRotate);
		var shapes = new Guna2Shapes { Zoom = 0, PolygonSides = 1, PolygonSkip = 0, RoundedRadius = 1, LineThickness = 0 };
		// The expected values give each setting's lower bound: Zoom 1, PolygonSides 2, PolygonSkip
		// 1, RoundedRadius 2 and LineThickness 1.
		Assert.Equal(new[] { 1, 2, 1, 2, 1 }, new[] { shapes.Zoom, shapes.PolygonSides, shapes.PolygonSkip, shapes.RoundedRadius, shapes.LineThickness });
	}

	[Fact]
	public void FocusIndicatorShowsOnceTurnedOn()
	{
		// The grey the focus dots are expected to be painted in; none may show while IndicateFocus
		// is off, even with focus.
		Color dots = Color.FromArgb(175, 175, 175);
		var radio = new Guna2ImageRadioButton { Location = new Point(10, 10) };
		var button = new Guna2ImageButton { Location = new Point(50, 10) };
		Show(form =>
		{
			foreach (Control c in new Control[] { radio, button })
			{
				c.Focus();
				TestSupport.Pump(100);
				Assert.True(c.Focused);
				using (var bmp = TestSupport.Capture(c))
					Assert.Equal(0, TestSupport.Count(bmp, dots));
				Set(c, "IndicateFocus", true);
				TestSupport.Pump(100);
				using (var bmp = TestSupport.Capture(c))
					Assert.True(TestSupport.Count(bmp, dots) > 10, c.GetType().Name);
				// It stays through later repaints while the control keeps its focus.
				c.Invalidate();
				TestSupport.Pump(100);
				using (var bmp = TestSupport.Capture(c))
					Assert.True(TestSupport.Count(bmp, dots) > 10, c.GetType().Name + " repainted");
			}
		}, radio, button);
	}
}
