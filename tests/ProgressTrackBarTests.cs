/*
 * Exercises the Guna2 progress bars, track bars and progress indicators by showing each in a form
 * and reading back screen pixels, values and event counts. Raise and Mouse invoke the protected
 * On* handlers by reflection, Key routes a key-down message the way the queue would, and Frame
 * flattens a capture so two moments can be compared. The last theory builds controls on a design
 * surface and drives their first smart-tag action list.
 */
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

public class ProgressTrackBarTests
{
	static readonly Color Red = Color.FromArgb(220, 20, 20), Green = Color.FromArgb(20, 200, 20);

	// Calls a protected Control.On* handler (virtual, so the control's override runs).
	static void Raise(Control c, string handler, EventArgs e) =>
		typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

	static void Mouse(Control c, string handler, Point p) => Raise(c, handler, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));

	// Sends a key press down the path a queued WM_KEYDOWN takes: pre-processing (where arrow keys
	// are taken for focus moves unless the control claims them), then the control's WndProc.
	// (SendKeys needs an active form, which Xvfb without a window manager never has.)
	static void Key(Control c, Keys key)
	{
		var m = Message.Create(c.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
		// A true result means pre-processing consumed the key, as with a focus move; only
		// otherwise does WndProc see it.
		if (!c.PreProcessMessage(ref m))
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { m });
	}

	static int[] Frame(Control c)
	{
		TestSupport.Pump(20);
		// Index i is pixel (i % width, i / width), and the flat int array lets Assert.Equal
		// compare frames element by element.
		using (var bmp = TestSupport.Capture(c))
			return Enumerable.Range(0, bmp.Width * bmp.Height).Select(i => bmp.GetPixel(i % bmp.Width, i / bmp.Width).ToArgb()).ToArray();
	}

	[Fact]
	public void ProgressBarsPaintTheFilledShareInTheirDirection()
	{
		var bar = new Guna2ProgressBar { Size = new Size(200, 20), Value = 50, FillColor = Green, ProgressColor = Red };
		TestSupport.Show(bar, f =>
		{
			using (var bmp = TestSupport.Capture(bar))
			{
				// Value 50 fills half of 200 px: 100 columns by 20 rows are red, and the edge
				// falls between x 99 and 100.
				Assert.Equal(100 * 20, TestSupport.Count(bmp, Red));
				Assert.Equal(Red.ToArgb(), bmp.GetPixel(99, 10).ToArgb());
				Assert.Equal(Green.ToArgb(), bmp.GetPixel(100, 10).ToArgb());
			}
		});
		var vbar = new Guna2VProgressBar { Size = new Size(20, 200), Value = 50, FillColor = Green, ProgressColor = Red };
		TestSupport.Show(vbar, f =>
		{
			using (var bmp = TestSupport.Capture(vbar))
			{
				Assert.Equal(100 * 20, TestSupport.Count(bmp, Red));
				// The vertical bar fills from the bottom: y 100 is red, y 99 above it is green.
				Assert.Equal(Red.ToArgb(), bmp.GetPixel(10, 100).ToArgb());
				Assert.Equal(Green.ToArgb(), bmp.GetPixel(10, 99).ToArgb());
			}
		});
	}

	[Fact]
	public void ValuesAreKeptInRange()
	{
		var bar = new Guna2ProgressBar { Value = 150 };
		// Setting 150 is clamped to Maximum 100, and raising Minimum to 60 later pulls Value 40 up
		// with it.
		Assert.Equal(100, bar.Value);
		bar.Value = 40;
		bar.Minimum = 60;
		Assert.Equal(60, bar.Value);

		var track = new Guna2TrackBar { Value = 30 };
		int changes = 0;
		track.ValueChanged += (s, e) => changes++;
		track.Maximum = 20;
		track.Value = 20;
		Assert.Equal(20, track.Value);
		// Moving from 30 to 20, through the lower Maximum and then the set to 20, raises
		// ValueChanged just once.
		Assert.Equal(1, changes);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TrackBarFollowsDragAndKeys(bool vertical)
	{
		// Thumb 20 px on a 220 px control: 200 px of travel, so one value is 2 px.
		var bar = vertical ? new Guna2VTrackBar { Size = new Size(23, 220) } : new Guna2TrackBar { Size = new Size(220, 23) };
		bar.Value = 0;
		bar.ThumbColor = Red;
		bar.FillColor = Green;
		bar.Style = TrackBarStyle.Metro;
		int scrolls = 0, changes = 0;
		bar.Scroll += (s, e) => scrolls++;
		bar.ValueChanged += (s, e) => changes++;
		Func<int, Point> at = along => vertical ? new Point(11, along) : new Point(along, 11);
		TestSupport.Show(bar, f =>
		{
			Mouse(bar, "OnMouseDown", at(10));
			Mouse(bar, "OnMouseMove", at(160));
			Mouse(bar, "OnMouseUp", at(160));
			Mouse(bar, "OnMouseMove", at(60));
			// Down at 10 grabs the thumb at value 0; moving to 160 gives (160 - 10) / 2 = 75. The
			// move to 60 after the button is up leaves 75, and the drag raised one Scroll.
			Assert.Equal(75, bar.Value);
			Assert.Equal(1, scrolls);
			TestSupport.Pump(50);
			using (var bmp = TestSupport.Capture(bar))
			{
				Point thumb = at(160), start = at(10);
				// The thumb now spans 150 to 170, so its centre is red, while the track's start
				// lies in the green fill.
				Assert.Equal(Red.ToArgb(), bmp.GetPixel(thumb.X, thumb.Y).ToArgb());
				Assert.Equal(Green.ToArgb(), bmp.GetPixel(start.X, start.Y).ToArgb());
			}

			bar.Focus();
			// Right and Down add 1, Left and Up take 1, PageDown adds 5 and PageUp takes 5, in
			// both orientations.
			foreach (var (key, expected) in new[] { (Keys.Right, 76), (Keys.PageDown, 81), (Keys.Up, 80), (Keys.PageUp, 75), (Keys.Down, 76), (Keys.Left, 75) })
			{
				Key(bar, key);
				Assert.Equal(expected, bar.Value);
			}
			bar.Value = 98;
			Key(bar, Keys.PageDown);
			// 98 plus 5 is held at Maximum 100. Scroll counts the drag, six keys and this page, 8;
			// ValueChanged also counts the direct set to 98, 9.
			Assert.Equal(100, bar.Value);
			Assert.Equal(8, scrolls);
			Assert.Equal(9, changes);
		});
	}

	[Fact]
	public void WinIndicatorAnimatesUntilStopped()
	{
		var ind = new Guna2WinProgressIndicator { ProgressColor = Red };
		TestSupport.Show(ind, f =>
		{
			var a = Frame(ind);
			// Two frames 150 ms apart differ while it runs; after Stop and a 100 ms settle they
			// must match.
			TestSupport.Pump(150);
			Assert.NotEqual(a, Frame(ind));
			Assert.Contains(Red.ToArgb(), a);
			ind.Stop();
			TestSupport.Pump(100);
			a = Frame(ind);
			TestSupport.Pump(150);
			Assert.Equal(a, Frame(ind));
		});
	}

	[Fact]
	public void IndicatorWithoutAutoStartWaitsForStart()
	{
		var ind = new Guna2ProgressIndicator { AutoStart = false };
		TestSupport.Show(ind, f =>
		{
			var a = Frame(ind);
			TestSupport.Pump(150);
			Assert.Equal(a, Frame(ind));
			ind.Start();
			TestSupport.Pump(150);
			Assert.NotEqual(a, Frame(ind));
		});
	}

	[Theory]
	[InlineData(typeof(Guna2TrackBar), "FillColor,ThumbColor,Style,IndicateFocus", "Style", TrackBarStyle.Metro)]
	[InlineData(typeof(Guna2WinProgressIndicator), "ProgressColor,AutoStart,UseTransparentBackground", "AutoStart", false)]
	public void DesignerSmartTagSetsTheControl(Type type, string items, string member, object value)
	{
		using (var surface = new DesignSurface(typeof(Form)))
		{
			var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
			var control = (Control)host.CreateComponent(type);
			var list = ((ComponentDesigner)host.GetDesigner(control)).ActionLists[0];
			var names = list.GetSortedActionItems().OfType<DesignerActionPropertyItem>().Select(i => i.MemberName);
			// The first action list must offer exactly these property items, in this order.
			Assert.Equal(items, string.Join(",", names));

			string changed = null;
			((IComponentChangeService)host.GetService(typeof(IComponentChangeService))).ComponentChanged += (s, e) => changed = e.Member?.Name;
			list.GetType().GetProperty(member).SetValue(list, value);
			Assert.Equal(member, changed);
			Assert.Equal(value, TypeDescriptor.GetProperties(control)[member].GetValue(control));
		}
	}
}
