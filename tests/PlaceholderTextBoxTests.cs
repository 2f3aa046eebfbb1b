/*
 * Tests that PlaceholderTextBox offers its hint only while it has a parent, empty text and a
 * non-empty hint, and that showing it paints pixels in the hint colour.
 */
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms.Internal;
using Xunit;

public class PlaceholderTextBoxTests
{
	[Fact]
	public void HintShowsOnlyWhileEmptyAndParented()
	{
		var box = new PlaceholderTextBox { PlaceholderText = "Name" };
		Assert.False(box.CanShowPlaceholder);
		using (var panel = new Panel())
		{
			panel.Controls.Add(box);
			Assert.True(box.CanShowPlaceholder);
			box.Text = "x";
			Assert.False(box.CanShowPlaceholder);
			box.Text = "";
			// With the text empty again, an empty hint alone keeps CanShowPlaceholder false.
			box.PlaceholderText = "";
			Assert.False(box.CanShowPlaceholder);
		}
	}

	[Fact]
	public void PaintDrawsHintColour()
	{
		var hint = Color.FromArgb(255, 0, 200);
		var box = new PlaceholderTextBox { PlaceholderText = "WWWWWW", PlaceholderTextColor = hint, Width = 200, Font = new Font(FontFamily.GenericSansSerif, 14f) };
		TestSupport.Show(box, form =>
		{
			using (var bmp = TestSupport.Capture(box))
				Assert.True(TestSupport.Count(bmp, hint) > 20);
		});
	}
}
