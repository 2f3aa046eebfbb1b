/*
 * Checks GraphicsHelper's border, rounded-path, colour-blend and alignment routines. Each shape is
 * drawn in one Ink colour into a fresh bitmap, and the test looks for exact pixel matches.
 */
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms.Helpers;
using Guna.UI2.WinForms.Suite;
using Xunit;

// The drawing rules from the first commit that the panels, chip and shapes rest on.
public class GraphicsHelperTests
{
	/// <summary>
	/// Compared by exact ARGB value, so only pixels filled in full with this colour count as inked.
	/// </summary>
	static readonly Color Ink = Color.FromArgb(200, 40, 40);

	/// <summary>
	/// Disposing the Graphics before returning finishes the drawing. The caller owns the bitmap and
	/// disposes it.
	/// </summary>
	static Bitmap Draw(int w, int h, System.Action<Graphics> draw)
	{
		var bmp = new Bitmap(w, h);
		using (var g = Graphics.FromImage(bmp))
			draw(g);
		return bmp;
	}

	static bool Inked(Bitmap bmp, int x, int y) => bmp.GetPixel(x, y).ToArgb() == Ink.ToArgb();

	[Fact]
	public void BordersKeepInsideBoundsAndSkipZeroThickness()
	{
		using (var brush = new SolidBrush(Ink))
		{
			using (var bmp = Draw(20, 10, g => GraphicsHelper.DrawBorder(g, brush, new Rectangle(0, 0, 20, 10), 1)))
				Assert.True(Inked(bmp, 0, 0) && Inked(bmp, 19, 9) && !Inked(bmp, 1, 1));
			// With thickness 4, pixels 0 to 3 are inked and pixel 4 is not, so the border grows
			// inward from the bounds.
			using (var bmp = Draw(20, 10, g => GraphicsHelper.DrawBorder(g, brush, new Rectangle(0, 0, 20, 10), 4)))
				Assert.True(Inked(bmp, 0, 0) && Inked(bmp, 3, 3) && Inked(bmp, 19, 9) && !Inked(bmp, 4, 4));
			// A thickness of 0 draws nothing at all.
			using (var bmp = Draw(20, 10, g => GraphicsHelper.DrawBorder(g, brush, new Rectangle(0, 0, 20, 10), 0)))
				Assert.Equal(0, TestSupport.Count(bmp, Ink));
		}
	}

	[Fact]
	public void RoundedPathRoundsOnlyTheChosenCorners()
	{
		// Only TopLeft is turned off. In the result below, that is the one corner left square.
		var corners = new CustomizableEdges { TopLeft = false };
		using (var brush = new SolidBrush(Ink))
		using (var bmp = Draw(40, 40, g => g.FillPath(brush, GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(new RectangleF(0, 0, 40, 40)), 20, corners))))
			Assert.True(Inked(bmp, 1, 1) && !Inked(bmp, 38, 1) && !Inked(bmp, 1, 38) && !Inked(bmp, 38, 38) && Inked(bmp, 20, 20));
	}

	[Fact]
	public void ColoursBlendByPercentAndByBrightness()
	{
		// Fifty percent of the way from red 200 to black gives red 100. At 100 percent the result
		// is the target colour.
		Assert.Equal(Color.FromArgb(255, 100, 0, 0).ToArgb(), GraphicsHelper.BlendColor(50, Color.FromArgb(200, 0, 0), Color.Black).ToArgb());
		Assert.Equal(Color.Black.ToArgb(), GraphicsHelper.BlendColor(100, Color.FromArgb(200, 0, 0), Color.Black).ToArgb());
		// Below 100 percent Transparent counts as transparent black, so white fades to grey, half see-through.
		Assert.Equal(Color.FromArgb(128, 128, 128, 128).ToArgb(), GraphicsHelper.BlendColor(50, Color.White, Color.Transparent).ToArgb());
		// A dark grey moves toward the light colour: 100 + 0.5×155 ≈ 178. A light grey of 200
		// moves toward the dark colour: 200×0.5 = 100.
		Assert.Equal(Color.FromArgb(178, 178, 178).ToArgb(), GraphicsHelper.BlendByBrightness(Color.FromArgb(100, 100, 100), Color.Black, Color.White, 50).ToArgb());
		Assert.Equal(Color.FromArgb(100, 100, 100).ToArgb(), GraphicsHelper.BlendByBrightness(Color.FromArgb(200, 200, 200), Color.Black, Color.White, 50).ToArgb());
	}

	[Fact]
	public void AlignmentMirrorsOnlyUnderRightToLeft()
	{
		// Under RightToLeft.Yes, Left and Right swap places and Center stays. Under No, the
		// alignment is returned unchanged.
		Assert.Equal(HorizontalAlignment.Right, GraphicsHelper.RtlTranslateAlignment(RightToLeft.Yes, HorizontalAlignment.Left));
		Assert.Equal(HorizontalAlignment.Left, GraphicsHelper.RtlTranslateAlignment(RightToLeft.Yes, HorizontalAlignment.Right));
		Assert.Equal(HorizontalAlignment.Center, GraphicsHelper.RtlTranslateAlignment(RightToLeft.Yes, HorizontalAlignment.Center));
		Assert.Equal(HorizontalAlignment.Left, GraphicsHelper.RtlTranslateAlignment(RightToLeft.No, HorizontalAlignment.Left));
		// Right maps to Far and Center to Center when converted for string drawing.
		Assert.Equal(StringAlignment.Far, GraphicsHelper.ToStringAlignment(HorizontalAlignment.Right));
		Assert.Equal(StringAlignment.Center, GraphicsHelper.ToStringAlignment(HorizontalAlignment.Center));
	}
}
