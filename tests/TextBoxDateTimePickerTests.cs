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
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(1, 1).ToArgb());
				Assert.Equal(Border.ToArgb(), bmp.GetPixel(1, 20).ToArgb());
				Assert.Equal(Fill.ToArgb(), bmp.GetPixel(100, 3).ToArgb());
				Assert.Equal(Fill.ToArgb(), bmp.GetPixel(100, 20).ToArgb());
			}
		});
	}
}
