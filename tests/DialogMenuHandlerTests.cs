/*
 * Tests the modal MessageDialog, the Guna2 context menu and the mouse-state and focus group
 * handlers. Drive starts a 50 ms WinForms timer before calling show; the timer keeps ticking
 * inside the dialog's modal loop, where it finds the visible dialog, waits a few ticks, and runs
 * the test's checks and a button click. A failed check is captured and the dialog closed, so show
 * returns and the failure is rethrown on the test's own stack. Raise calls a control's protected
 * On* handlers by reflection, so the handler tests can feed enter, leave, down and up events
 * without real input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Xunit;

public class DialogMenuHandlerTests
{
	// Runs show (which opens a modal MessageDialog); once the dialog has been up for ~300 ms, a
	// timer inside the modal loop hands it to act, which checks it and clicks a button.
	static DialogResult Drive(Func<DialogResult> show, Action<Form> act)
	{
		// An assertion thrown inside the tick handler would surface in the modal message loop, not
		// in the test, so it is stored here until show has returned.
		ExceptionDispatchInfo error = null;
		int ticks = 0;
		using (var timer = new Timer { Interval = 50 })
		{
			timer.Tick += (s, e) =>
			{
				// The dialog is found by its Name and Visible flag, so the parent form and the
				// overlay, which are also open, are never picked.
				var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "GunaDialog" && f.Visible);
				// Because of the short-circuit, ticks only counts while the dialog is up, so act
				// runs on the sixth tick after it appears.
				if (dialog == null || ++ticks < 6) return;
				// Stopping first keeps a later tick from running act a second time while the click
				// is still closing the dialog.
				timer.Stop();
				// When act fails, the dialog is closed so that show returns and the stored error
				// can be rethrown below.
				try { act(dialog); }
				catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); dialog.Close(); }
			};
			timer.Start();
			var result = show();
			// The rethrow keeps the original stack trace. On success there is no error, and the
			// dialog's result is returned.
			error?.Throw();
			return result;
		}
	}

	/// <summary>
	/// Hidden buttons are left out and the rest are sorted by Left, so index 0 is always the
	/// leftmost button that is shown.
	/// </summary>
	static Guna2Button[] Buttons(Form dialog) =>
		dialog.Controls.OfType<Guna2Button>().Where(b => b.Visible).OrderBy(b => b.Left).ToArray();

	/// <summary>
	/// Single throws unless exactly one label carries the name.
	/// </summary>
	static Label Label(Form dialog, string name) => dialog.Controls.OfType<Label>().Single(l => l.Name == name);

	/// <summary>
	/// Reads the real screen, so the form being sampled must be shown and not covered by another
	/// window.
	/// </summary>
	static Color ScreenPixel(Point p)
	{
		using (var bmp = new Bitmap(1, 1))
		{
			using (var g = Graphics.FromImage(bmp))
				g.CopyFromScreen(p, Point.Empty, new Size(1, 1));
			return bmp.GetPixel(0, 0);
		}
	}

	/// <summary>
	/// Looks the handler up on Control by name, among non-public instance methods, and invokes it
	/// on c with e as its only argument.
	/// </summary>
	static void Raise(Control c, string handler, EventArgs e) =>
		typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(c, new object[] { e });

	[Fact]
	public void DialogOverParentCoversAndCentresOnIt_ReturnsClickedButton_ThenOverlayGoes()
	{
		// The parent is at (40,30) with size 700×500, so the overlay checked below should be
		// (47,30) with size 686×493.
		using (var parent = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(40, 30), Size = new Size(700, 500) })
		{
			parent.Show();
			TestSupport.Pump();
			Form overlay = null;
			var result = Drive(() => MessageDialog.Show(parent, "Delete the file?", "Confirm", MessageDialogButtons.YesNoCancel, MessageDialogIcon.Question, MessageDialogStyle.Dark), dialog =>
			{
				// The overlay is the only other open form owned by the parent. Single fails if
				// there is none or there are several.
				overlay = Application.OpenForms.Cast<Form>().Single(f => f != dialog && f.Owner == parent);
				Assert.Same(parent, overlay.Owner);
				Assert.Equal(new Rectangle(parent.Left + 7, parent.Top, parent.Width - 14, parent.Height - 7), overlay.Bounds);
				Assert.Equal(overlay.Left + overlay.Width / 2, dialog.Left + dialog.Width / 2);
				// The overlay's centre y is 30 + 493/2 = 276, so the dialog's centre must be at y
				// 271.
				Assert.Equal(overlay.Top + overlay.Height / 2 - 5, dialog.Top + dialog.Height / 2);
				Assert.Equal("Confirm", Label(dialog, "labelCaption").Text);
				Assert.True(Label(dialog, "labelCaption").Visible);
				Assert.Equal("Delete the file?", Label(dialog, "labelText").Text);
				Assert.Equal(new[] { "&Yes", "&No", "&Cancel" }, Buttons(dialog).Select(b => b.Text));
				// The pixel 8 px in from the dialog's left edge, halfway down, shows its
				// background. For the Dark style that is 37,37,38.
				Assert.Equal(Color.FromArgb(37, 37, 38).ToArgb(), ScreenPixel(dialog.PointToScreen(new Point(8, dialog.Height / 2))).ToArgb());
				// Index 1 is the middle button, "&No", so the expected result is DialogResult.No.
				Buttons(dialog)[1].PerformClick();
			});
			Assert.Equal(DialogResult.No, result);
			TestSupport.Pump(100);
			// The overlay must be disposed and gone from OpenForms once the dialog has closed.
			Assert.True(overlay.IsDisposed);
			Assert.DoesNotContain(overlay, Application.OpenForms.Cast<Form>());
		}
	}

	[Fact]
	public void EachButtonSetShowsItsButtons_AndEachButtonReturnsItsResult()
	{
		// Each set lists its button texts and results from left to right, so position i here
		// matches Buttons(dialog)[i].
		var sets = new Dictionary<MessageDialogButtons, (string, DialogResult)[]>
		{
			[MessageDialogButtons.OK] = new[] { ("&OK", DialogResult.OK) },
			[MessageDialogButtons.OKCancel] = new[] { ("&OK", DialogResult.OK), ("&Cancel", DialogResult.Cancel) },
			[MessageDialogButtons.YesNo] = new[] { ("&Yes", DialogResult.Yes), ("&No", DialogResult.No) },
			[MessageDialogButtons.YesNoCancel] = new[] { ("&Yes", DialogResult.Yes), ("&No", DialogResult.No), ("&Cancel", DialogResult.Cancel) },
			[MessageDialogButtons.RetryCancel] = new[] { ("&Retry", DialogResult.Retry), ("&Cancel", DialogResult.Cancel) },
			[MessageDialogButtons.AbortRetryIgnore] = new[] { ("&Abort", DialogResult.Abort), ("&Retry", DialogResult.Retry), ("&Ignore", DialogResult.Ignore) },
		};
		foreach (var set in sets)
			for (int i = 0; i < set.Value.Length; i++)
			{
				// A new dialog opens for every button, 13 in all. Drive runs synchronously, so the
				// lambda reads i before the loop moves it on.
				var result = Drive(() => MessageDialog.Show("Text", "Caption", set.Key), dialog =>
				{
					var buttons = Buttons(dialog);
					Assert.Equal(set.Value.Select(v => v.Item1), buttons.Select(b => b.Text));
					buttons[i].PerformClick();
				});
				Assert.Equal(set.Value[i].Item2, result);
			}
	}

	[Fact]
	public void ShortTextKeepsTheMinimumWithEverythingInside_LongTextStopsAtTheMaximum()
	{
		Drive(() => MessageDialog.Show("Save?", "Short", MessageDialogButtons.YesNoCancel), dialog =>
		{
			// A short text must still give a dialog of at least 298×150, with every visible
			// control inside its client area.
			Assert.True(dialog.Width >= 298 && dialog.Height >= 150, dialog.Size.ToString());
			foreach (Control c in dialog.Controls)
				if (c.Visible)
					Assert.True(dialog.ClientRectangle.Contains(c.Bounds), c.Name + " " + c.Bounds);
			Buttons(dialog)[0].PerformClick();
		});
		// A text of 400 words must widen the dialog only up to its MaximumSize width, never past
		// it.
		Drive(() => MessageDialog.Show(string.Join(" ", Enumerable.Repeat("words", 400)), "Long"), dialog =>
		{
			Assert.Equal(dialog.MaximumSize.Width, dialog.Width);
			Buttons(dialog)[0].PerformClick();
		});
	}

	[Fact]
	public void StylesPaintTheirColours_AndEmptyCaptionIsHidden()
	{
		var styles = new Dictionary<MessageDialogStyle, Color>
		{
			[MessageDialogStyle.Default] = Color.DodgerBlue,
			[MessageDialogStyle.Light] = Color.White,
			[MessageDialogStyle.Dark] = Color.FromArgb(37, 37, 38),
		};
		foreach (var style in styles)
			Drive(() => MessageDialog.Show("Plain text", style.Key), dialog =>
			{
				var caption = Label(dialog, "labelCaption");
				Assert.False(caption.Visible);
				Assert.Equal(caption.Top, Label(dialog, "labelText").Top);
				Assert.Equal(style.Value.ToArgb(), ScreenPixel(dialog.PointToScreen(new Point(8, dialog.Height / 2))).ToArgb());
				// The focused OK button is filled with the accent blue, a fifth of the way to its
				// focus colour, in every style.
				var ok = Buttons(dialog).Single();
				var fill = ScreenPixel(ok.PointToScreen(new Point(6, ok.Height / 2)));
				Assert.True(fill.B == 255 && fill.R < 90 && fill.G < 175, fill.ToString());
				ok.PerformClick();
			});
	}

	[Fact]
	public void ContextMenuOpensOnControl_PaintsThroughItsRenderer_AndItemClickRaisesClick()
	{
		// The renderer's RenderItemText event records every item text painted, which shows the
		// menu is drawn through RenderStyle.
		var menu = new Guna2ContextMenuStrip();
		var item = menu.Items.Add("Open");
		int clicks = 0;
		item.Click += (s, e) => clicks++;
		var painted = new List<string>();
		menu.RenderStyle.RenderItemText += (s, e) => painted.Add(e.Text);
		var panel = new Panel { Size = new Size(200, 150), ContextMenuStrip = menu };
		TestSupport.Show(panel, form =>
		{
			menu.Show(panel, new Point(20, 20));
			TestSupport.Pump();
			Assert.True(menu.Visible);
			Assert.Same(menu.RenderStyle, menu.Renderer);
			Assert.Contains("Open", painted);
			using (var bmp = TestSupport.Capture(menu))
				Assert.True(TestSupport.Count(bmp, ProfessionalColors.ToolStripDropDownBackground) > 100);
			// The item's centre, in the menu's own coordinates.
			var at = new MouseEventArgs(MouseButtons.Left, 1, item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2, 0);
			// Move, down and up reach the menu's own handlers in that order, as a real click
			// would. The test expects exactly one Click and the menu closed afterwards.
			Raise(menu, "OnMouseMove", at);
			Raise(menu, "OnMouseDown", at);
			Raise(menu, "OnMouseUp", at);
			TestSupport.Pump();
			Assert.Equal(1, clicks);
			Assert.False(menu.Visible);
		});
		menu.Dispose();
	}

	[Fact]
	public void MouseStateHandlerReportsHoverPressAndOneIdleForTheGroup()
	{
		// The panels are 20 px apart, so the pointer has to leave one before it can enter the
		// other.
		var a = new Panel { Bounds = new Rectangle(0, 0, 80, 80) };
		var b = new Panel { Bounds = new Rectangle(100, 0, 80, 80) };
		var handler = new Guna2MouseStateHandler();
		var log = new List<string>();
		handler.HoverState += (s, e) => log.Add("hover");
		handler.PressedState += (s, e) => log.Add("pressed");
		handler.IdleState += (s, e) => log.Add("idle");
		TestSupport.Show(a, form =>
		{
			form.Controls.Add(b);
			handler.Add(a);
			handler.Add(b);
			handler.Add(a);
			// Adding a a second time leaves the count at 2, so a duplicate is not registered
			// twice.
			Assert.Equal(2, handler.Count);
			TestSupport.Pump(50);
			// Registering the panels and letting time pass raises no event.
			Assert.Empty(log);
			var down = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
			Raise(a, "OnMouseEnter", EventArgs.Empty);
			Raise(a, "OnMouseDown", down);
			Raise(a, "OnMouseUp", down);
			// Moving from a straight into b keeps the group hovered.
			Raise(a, "OnMouseLeave", EventArgs.Empty);
			Raise(b, "OnMouseEnter", EventArgs.Empty);
			TestSupport.Pump(100);
			// Enter gives hover, down gives pressed and up gives hover again. Leaving a for b adds
			// nothing, because the group as a whole is still hovered.
			Assert.Equal(new[] { "hover", "pressed", "hover" }, log);
			Raise(b, "OnMouseLeave", EventArgs.Empty);
			TestSupport.Pump(100);
			// Leaving the last hovered member gives exactly one idle for the group.
			Assert.Equal(new[] { "hover", "pressed", "hover", "idle" }, log);
			// A removed control no longer reports.
			handler.Remove(b);
			Raise(b, "OnMouseEnter", EventArgs.Empty);
			TestSupport.Pump(50);
			// The count staying at 4 shows the removed panel's enter was ignored.
			Assert.Equal(4, log.Count);
		});
		handler.Dispose();
	}

	[Fact]
	public void FocusHandlerIsFocusedWhileAnyRegisteredControlHasFocus()
	{
		// other is never registered, so giving it focus counts as the group losing focus.
		var a = new TextBox { Bounds = new Rectangle(0, 0, 80, 20) };
		var b = new TextBox { Bounds = new Rectangle(0, 30, 80, 20) };
		var other = new TextBox { Bounds = new Rectangle(0, 60, 80, 20) };
		var handler = new Guna2ControlFocusHandler();
		var log = new List<string>();
		handler.GotFocus += (s, e) => log.Add("got");
		handler.LostFocus += (s, e) => log.Add("lost");
		TestSupport.Show(other, form =>
		{
			form.Controls.Add(a);
			form.Controls.Add(b);
			handler.Add(a);
			handler.Add(b);
			// The form is activated so that the Focus calls below take effect.
			form.Activate();
			other.Focus();
			TestSupport.Pump(100);
			Assert.False(handler.IsFocused);
			a.Focus();
			TestSupport.Pump(100);
			Assert.True(handler.IsFocused);
			b.Focus();
			TestSupport.Pump(100);
			Assert.True(handler.IsFocused);
			// Moving focus from a to b inside the group raises no extra got and no lost.
			Assert.Equal(new[] { "got" }, log);
			// A control added while the group has focus joins it unfocused.
			var late = new TextBox { Bounds = new Rectangle(100, 0, 80, 20) };
			form.Controls.Add(late);
			handler.Add(late);
			other.Focus();
			TestSupport.Pump(100);
			Assert.False(handler.IsFocused);
			// Focus leaves the group once, so lost is raised once, and the late control adds
			// nothing of its own.
			Assert.Equal(new[] { "got", "lost" }, log);
		});
		handler.Dispose();
	}
}
