/*
 * Tests form-level components: Guna2Elipse rounding a control's region, Guna2TaskBarProgress
 * sending clamped values through TaskbarList, the licence check in three constructors, ShadowForm
 * following its target, and FormResizeHandler resizing from the edges. Forms are borderless and
 * placed by hand, so client points match form points and Bounds can be checked exactly. Mouse
 * invokes the form's protected OnMouse* handlers by reflection, and Drag chains those calls into a
 * full press-move-release gesture. The shadow tests sample real screen pixels, so their windows
 * must be visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using Xunit;

public class FormComponentsTests
{
	static Form NewForm(int x, int y, int w, int h) =>
		new Form { StartPosition = FormStartPosition.Manual, FormBorderStyle = FormBorderStyle.None, Bounds = new Rectangle(x, y, w, h), BackColor = Color.White };

	static Color ScreenPixel(int x, int y)
	{
		using (var bmp = new Bitmap(1, 1))
		{
			using (var g = Graphics.FromImage(bmp))
				g.CopyFromScreen(x, y, 0, 0, new Size(1, 1));
			return bmp.GetPixel(0, 0);
		}
	}

	/// <summary>
	/// Accepts a range of strong reds rather than one exact colour.
	/// </summary>
	static bool Reddish(Color c) => c.R > 180 && c.G < 100 && c.B < 100;

	// Sends a mouse event to the form as its own handlers would get it.
	static void Mouse(Form form, string what, int x, int y, MouseButtons button = MouseButtons.None) =>
		typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(form, new object[] { new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, x, y, 0) });

	/// <summary>
	/// A move without a button comes first so the handler sees the edge before the press, then a
	/// move and a release with the left button held at the end point.
	/// </summary>
	static void Drag(Form form, int x, int y, int dx, int dy)
	{
		Mouse(form, "Move", x, y);
		Mouse(form, "Down", x, y, MouseButtons.Left);
		Mouse(form, "Move", x + dx, y + dy, MouseButtons.Left);
		Mouse(form, "Up", x + dx, y + dy, MouseButtons.Left);
	}

	[Fact]
	public void ElipseRoundsTargetReroundsAfterResizeAndGivesRegionBack()
	{
		var panel = new Panel { Bounds = new Rectangle(20, 20, 100, 80), BackColor = Color.Red };
		TestSupport.Show(panel, form =>
		{
			form.BackColor = Color.Blue;
			var elipse = new Guna2Elipse(panel, 30);
			TestSupport.Pump(400);
			// With radius 30 the corner point (1,1) falls outside the region and the centre
			// (50,40) inside.
			Assert.False(panel.Region.IsVisible(1, 1));
			Assert.True(panel.Region.IsVisible(50, 40));
			// Mono repaints what a new region uncovers only when asked to.
			form.Refresh();
			TestSupport.Pump();
			using (var bmp = TestSupport.Capture(panel))
			{
				Assert.False(Reddish(bmp.GetPixel(1, 1)));
				Assert.True(Reddish(bmp.GetPixel(50, 40)));
			}
			panel.Size = new Size(160, 120);
			TestSupport.Pump(400);
			// After growing to 160×120 the region is rebuilt. A point on the new right edge at
			// (150,60) is inside, and the new corner at (158,118) is cut off.
			Assert.True(panel.Region.IsVisible(150, 60));
			Assert.False(panel.Region.IsVisible(158, 118));
			// Cleared with radius 0: the timer tick that follows finds no target.
			elipse.BorderRadius = 0;
			elipse.TargetControl = null;
			TestSupport.Pump(400);
			// With no target left, the panel's Region is set back to null.
			Assert.Null(panel.Region);
		});
	}

	[Fact]
	public void TaskBarProgressSendsClampedValuesAndStateOnlyWithTargetForm()
	{
		using (var form = NewForm(0, 0, 200, 100))
		{
			form.Show();
			// The progress has no TargetForm yet, so nothing is recorded for the form's handle.
			var progress = new Guna2TaskBarProgress { Value = 30 };
			TestSupport.Pump(700);
			Assert.Null(TaskbarList.Get(form.Handle));
			progress.TargetForm = form;
			progress.Maximum = 50;
			var sent = TaskbarList.Get(form.Handle);
			// Setting the target sends the current value of 30 and the new maximum of 50, with
			// Normal state.
			Assert.Equal(new ulong[] { 30, 50 }, new[] { sent.Value, sent.Maximum });
			Assert.Equal(WinApi.TbpFlag.Normal, sent.State);
			progress.Value = 80;
			// A value of 80 is above the maximum of 50, so 50 is sent.
			Assert.Equal(50UL, sent.Value);
			progress.Minimum = 70;
			// A minimum of 70 above the maximum of 50 raises both the maximum and the value to 70.
			Assert.Equal(new ulong[] { 70, 70 }, new[] { sent.Value, sent.Maximum });
			progress.Maximum = 20;
			// A maximum of 20 below the value pulls both the value and the maximum down to 20.
			Assert.Equal(new ulong[] { 20, 20 }, new[] { sent.Value, sent.Maximum });
			progress.State = Guna2TaskBarProgress.TaskbarStates.Paused;
			Assert.Equal(WinApi.TbpFlag.Paused, sent.State);
			progress.Dispose();
		}
	}

	[Fact]
	public void LicenceRefusesEveryConstructorAndLeavesNothingRunning()
	{
		using (var form = NewForm(0, 0, 200, 150))
		using (var container = new Container())
		{
			form.Show();
			TestSupport.Pump();
			// The number of open forms is taken before the constructor calls, to show later that
			// none of them left a form open.
			int open = Application.OpenForms.Count;
			Assert.Throws<LicenseException>(() => new Guna2ShadowForm());
			Assert.Throws<LicenseException>(() => new Guna2ShadowForm(form));
			Assert.Throws<LicenseException>(() => new Guna2ShadowForm(container));
			Assert.Throws<LicenseException>(() => new Guna2ResizeForm());
			Assert.Throws<LicenseException>(() => new Guna2ResizeForm(form));
			Assert.Throws<LicenseException>(() => new Guna2ResizeForm(container));
			Assert.Throws<LicenseException>(() => new Guna2Transition());
			// A refused constructor leaves nothing added to the container.
			Assert.Empty(container.Components);
			TestSupport.Pump(400);
			Assert.Equal(open, Application.OpenForms.Count);
			Cursor cursor = form.Cursor;
			// A drag that starts 4 px inside the right edge would resize the form if any handler
			// were attached. Size and cursor stay unchanged.
			Drag(form, 196, 75, 40, 0);
			Assert.Equal(new Size(200, 150), form.Size);
			Assert.Same(cursor, form.Cursor);
		}
	}

	[Fact]
	public void ShadowFormFollowsTargetAndGoesWithIt()
	{
		var target = NewForm(60, 60, 200, 150);
		target.Show();
		var shadow = new ShadowForm(target, 12, Color.Red);
		TestSupport.Pump();
		Assert.True(shadow.Visible);
		// The shadow covers the target inflated by Depth on each side.
		Assert.Equal(Rectangle.Inflate(target.Bounds, ShadowForm.Depth, ShadowForm.Depth), shadow.Bounds);
		Assert.True(Reddish(ScreenPixel(target.Right + 1, target.Top + 75)));
		// Just outside the target the shadow is red, and near its outer edge it no longer is.
		Assert.False(Reddish(ScreenPixel(target.Right + ShadowForm.Depth - 1, target.Top + 75)));
		// The target stays above its shadow, whose rounded inner corner would cover it.
		Assert.Equal(Color.White.ToArgb(), ScreenPixel(target.Left, target.Top).ToArgb());

		target.Bounds = new Rectangle(150, 100, 260, 180);
		TestSupport.Pump();
		Assert.Equal(Rectangle.Inflate(target.Bounds, ShadowForm.Depth, ShadowForm.Depth), shadow.Bounds);
		Assert.True(Reddish(ScreenPixel(target.Left - 2, target.Top + 90)));
		// After the move, a point beside the old target's left edge must no longer show red.
		Assert.False(Reddish(ScreenPixel(58, 120)));

		target.Hide();
		TestSupport.Pump();
		// The shadow's visibility follows the target through Hide and Show, and it is disposed
		// once the target closes.
		Assert.False(shadow.Visible);
		target.Show();
		TestSupport.Pump();
		Assert.True(shadow.Visible);
		target.Close();
		TestSupport.Pump();
		Assert.True(shadow.IsDisposed);
	}

	[Fact]
	public void ResizeHandlerResizesAtEdgeAndCornerUntilUninstalled()
	{
		using (var form = NewForm(0, 0, 200, 150))
		using (var handler = new FormResizeHandler { Enabled = true })
		{
			form.Show();
			TestSupport.Pump();
			handler.Install(form, form);
			Mouse(form, "Move", 196, 75);
			// At x=196, 4 px inside the right edge of a 200 px form, the cursor becomes the
			// horizontal resize cursor.
			Assert.Same(Cursors.SizeWE, form.Cursor);
			Drag(form, 196, 75, 40, 0);
			Assert.Equal(new Size(240, 150), form.Size);
			// (237,147) is near the bottom-right corner of the 240×150 form. Dragging by (-30,+20)
			// gives 210×170.
			Drag(form, 237, 147, -30, 20);
			Assert.Equal(new Size(210, 170), form.Size);
			Mouse(form, "Move", 100, 80);
			// At an interior point neither resize cursor is shown.
			Assert.NotSame(Cursors.SizeNWSE, form.Cursor);
			Assert.NotSame(Cursors.SizeWE, form.Cursor);
			// A left-edge drag keeps the right edge in place.
			Drag(form, 2, 80, 10, 0);
			// The left edge moves from 0 to 10, and the width drops from 210 to 200.
			Assert.Equal(new Rectangle(10, 0, 200, 170), form.Bounds);

			// After Install with null, a corner drag leaves the bounds unchanged.
			handler.Install(form, null);
			Drag(form, 206, 165, 30, 30);
			Assert.Equal(new Rectangle(10, 0, 200, 170), form.Bounds);
		}
	}
}
