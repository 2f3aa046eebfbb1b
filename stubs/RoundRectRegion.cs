/*
 * Stand-in for gdi32's CreateRoundRectRgn, which exists only on Windows: builds the rounded
 * rectangle from (left, top) to (right, bottom) as a GraphicsPath, with corners of the given
 * ellipse size (circular: the callers pass equal width and height), and returns it as a region
 * handle that Region.FromHrgn accepts. The caller owns the handle, as with gdi32.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Guna.UI2.WinForms.Helpers
{
    internal static class RoundRectRegion
    {
        internal static IntPtr Create(int left, int top, int right, int bottom, int ellipseWidth, int ellipseHeight)
        {
            RectangleF bounds = new RectangleF(left, top, right - left, bottom - top);
            float diameter = Math.Min(Math.Min(ellipseWidth, ellipseHeight), Math.Min(bounds.Width, bounds.Height));
            using (GraphicsPath path = new GraphicsPath())
            {
                if (diameter > 0)
                {
                    path.AddPath(GraphicsHelper.CreateRoundedPath(bounds, diameter, null), false);
                }
                else
                {
                    path.AddRectangle(bounds);
                }
                using (Region region = new Region(path))
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    return region.GetHrgn(graphics);
                }
            }
        }
    }
}
