/*
 * Covers Guna2TextBox typing, placeholder and rounded painting, Guna2DateTimePicker day picking
 * through its drop-down calendar, and the designer action lists of both. Input goes in by
 * reflection: WndProc receives character messages and Mouse calls the protected mouse handlers,
 * while TestSupport.Show and Capture supply the form and the screen pixels.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Xunit;

public class TextBoxDateTimePickerTests
{
	static readonly Color Fill = Color.FromArgb(20, 200, 60), Border = Color.FromArgb(200, 20, 60), Hint = Color.FromArgb(255, 0, 200);
	static readonly System.Reflection.MethodInfo WndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

	[Fact]
	public void TypingChangesTextAndHidesPlaceholder()
	{
		// The hint colour lets the placeholder's pixels be counted on screen.
		var box = new Guna2TextBox { PlaceholderText = "WWWWWW", PlaceholderForeColor = Hint, Width = 220, Font = new Font(FontFamily.GenericSansSerif, 14f) };
		int changes = 0;
		box.TextChanged += (s, e) => changes++;
		TestSupport.Show(box, form =>
		{
			using (var bmp = TestSupport.Capture(box))
				Assert.True(TestSupport.Count(bmp, Hint) > 20);
			box.Focus();
			// No window manager runs under Xvfb, so the form is never active and SendKeys reaches
			// nothing: the WM_CHAR messages a key press makes go to the focused box's WndProc.
			var focused = form.ActiveControl;
			foreach (char c in "ab")
				WndProc.Invoke(focused, new object[] { Message.Create(focused.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
			TestSupport.Pump();
			Assert.Equal("ab", box.Text);
			// One TextChanged per typed character, and no hint pixels once text is present.
			Assert.Equal(2, changes);
			using (var bmp = TestSupport.Capture(box))
				Assert.Equal(0, TestSupport.Count(bmp, Hint));
		});
	}

	[Fact]
	public void BodyPaintsRoundedFillAndBorder()
	{
		var box = new Guna2TextBox { FillColor = Fill, BorderColor = Border, BorderThickness = 2, BorderRadius = 12, Size = new Size(200, 40) };
		TestSupport.Show(box, form =>
		{
			form.BackColor = Color.Black;
			TestSupport.Pump();
			using (var bmp = TestSupport.Capture(box))
			{
				// On a black form, (1, 1) lies outside the 12 px rounded corner, (1, 20) in the 2
				// px left border, and (100, 3) just inside the top border.
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(1, 1).ToArgb());
				Assert.Equal(Border.ToArgb(), bmp.GetPixel(1, 20).ToArgb());
				Assert.Equal(Fill.ToArgb(), bmp.GetPixel(100, 3).ToArgb());
				Assert.Equal(Fill.ToArgb(), bmp.GetPixel(100, 20).ToArgb());
			}
		});
	}

	[Fact]
	public void PickingADayInTheDropDownSetsValue()
	{
		var picker = new Guna2DateTimePicker { Value = new DateTime(2024, 3, 10, 8, 30, 0), ForeColor = Hint, Width = 260 };
		int changes = 0;
		picker.ValueChanged += (s, e) => changes++;
		TestSupport.Show(picker, form =>
		{
			int before;
			using (var bmp = TestSupport.Capture(picker))
				before = TestSupport.Count(bmp, Hint);
			Assert.True(before > 0);
			// A press at the corner opens the drop-down; the calendar is read from the private
			// _calendar field.
			Mouse(picker, "OnMouseDown", Point.Empty);
			TestSupport.Pump();
			var calendar = (MonthCalendar)typeof(Guna2DateTimePicker).GetField("_calendar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(picker);
			Assert.True(calendar.Visible);
			var day = new DateTime(2024, 3, 20);
			Point? at = null;
			// Scans every second pixel for the first date cell holding the target day, ten days
			// after the set value.
			for (int y = 0; y < calendar.Height && at == null; y += 2)
				for (int x = 0; x < calendar.Width && at == null; x += 2)
				{
					var hit = calendar.HitTest(x, y);
					if (hit.HitArea == MonthCalendar.HitArea.Date && hit.Time.Date == day)
						at = new Point(x, y);
				}
			Mouse(calendar, "OnMouseDown", at.Value);
			Mouse(calendar, "OnMouseUp", at.Value);
			TestSupport.Pump();
			// The picked day keeps the 8:30 time of day, raises ValueChanged once and closes the
			// calendar; ForeColor is the hint colour, so the count of text pixels changes with the
			// shown value.
			Assert.Equal(day.AddHours(8.5), picker.Value);
			Assert.Equal(1, changes);
			Assert.False(calendar.Visible);
			using (var bmp = TestSupport.Capture(picker))
				Assert.NotEqual(before, TestSupport.Count(bmp, Hint));
		});
	}

	[Theory]
	[InlineData(typeof(Guna2TextBox), "PlaceholderText", "Name")]
	[InlineData(typeof(Guna2DateTimePicker), "BorderRadius", 7)]
	public void DesignerItemChangesControlThroughHost(Type type, string item, object value)
	{
		using (var surface = new DesignSurface(typeof(Form)))
		{
			var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
			var control = (Control)host.CreateComponent(type);
			var designer = (ComponentDesigner)host.GetDesigner(control);
			var changed = new System.Collections.Generic.List<string>();
			((IComponentChangeService)host.GetService(typeof(IComponentChangeService))).ComponentChanged += (s, e) => changed.Add(e.Member.Name);
			var list = designer.ActionLists[0];
			var items = list.GetSortedActionItems();
			// Each offered item is read and written back, so every member name must be a property
			// of the action list.
			Assert.True(items.Count > 5);
			// Every offered item reads the control and writes back through its descriptor.
			foreach (DesignerActionPropertyItem i in items)
			{
				var p = list.GetType().GetProperty(i.MemberName);
				p.SetValue(list, p.GetValue(list));
			}
			changed.Clear();
			list.GetType().GetProperty(item).SetValue(list, value);
			Assert.Equal(value, TypeDescriptor.GetProperties(control)[item].GetValue(control));
			// A single set then yields exactly one ComponentChanged, naming that member, and the
			// control's descriptor reads the new value.
			Assert.Equal(new[] { item }, changed);
		}
	}

	static void Mouse(Control c, string handler, Point p)
	{
		// Looks the handler up on Control by name only, then invokes it with a left-button single
		// click at p.
		typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
	}
}
