using System;
using System.Drawing;
using System.Windows.Forms;

// Shared helpers for tests that need a real window (run under Xvfb).
static class TestSupport
{
	// Lets queued messages (paints included) run for at least ms milliseconds.
	public static void Pump(int ms = 200)
	{
		var end = DateTime.UtcNow.AddMilliseconds(ms);
		do { Application.DoEvents(); System.Threading.Thread.Sleep(10); } while (DateTime.UtcNow < end);
	}

	// Shows a form holding the given control, pumps until it has painted, then runs check.
	public static void Show(Control control, Action<Form> check)
	{
		using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(300, 200) })
		{
			form.Controls.Add(control);
			form.Show();
			Pump();
			check(form);
		}
	}

	// Copies what is on screen inside the control. Unlike DrawToBitmap (which under Mono only
	// replays OnPaint), it also sees what WndProc or CreateGraphics drew.
	public static Bitmap Capture(Control control)
	{
		var bmp = new Bitmap(control.Width, control.Height);
		using (var g = Graphics.FromImage(bmp))
			g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, control.Size);
		return bmp;
	}

	public static int Count(Bitmap bmp, Color c)
	{
		int n = 0;
		for (int x = 0; x < bmp.Width; x++)
			for (int y = 0; y < bmp.Height; y++)
				if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
		return n;
	}
}
