/*
 * Draws the shapes of the shape controls into a rectangle: a filled rectangle, ellipse, rounded
 * rectangle or star polygon with an optional border, and a straight line with caps. The borders
 * are the ones GraphicsHelper draws for the other controls.
 */
using Guna.UI2.WinForms.Suite;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Helpers
{
    internal static class ShapesPath
    {
        internal static void DrawRectangle(this Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, Rectangle bounds)
        {
            using (SolidBrush brush = new SolidBrush(fillColor))
            {
                graphics.FillRectangle(brush, bounds);
            }
            using (SolidBrush brush = new SolidBrush(borderColor))
            {
                GraphicsHelper.DrawBorder(graphics, brush, bounds, borderThickness, borderStyle);
            }
        }

        /// <summary>
        /// A horizontal line runs across the middle of bounds from left to right; a vertical one
        /// down its middle from top to bottom.
        /// </summary>
        internal static void DrawLine(this Graphics graphics, Color color, int thickness, DashStyle style, Orientation orientation, LineCap startCap, LineCap endCap, Rectangle bounds)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(color, thickness) { DashStyle = style, StartCap = startCap, EndCap = endCap })
            {
                if (orientation == Orientation.Horizontal)
                {
                    float y = bounds.Y + bounds.Height / 2f;
                    graphics.DrawLine(pen, bounds.Left, y, bounds.Right, y);
                }
                else
                {
                    float x = bounds.X + bounds.Width / 2f;
                    graphics.DrawLine(pen, x, bounds.Top, x, bounds.Bottom);
                }
            }
        }

        internal static void DrawEllipse(this Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, Rectangle bounds)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(fillColor))
            {
                graphics.FillEllipse(brush, GraphicsHelper.GetEllipseBounds(bounds));
            }
            using (SolidBrush brush = new SolidBrush(borderColor))
            {
                GraphicsHelper.DrawCircleBorder(graphics, brush, bounds, borderThickness, borderStyle);
            }
        }

        internal static void DrawRoundedRectangle(this Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, int radius, CustomizableEdges edges, Rectangle bounds)
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(fillColor))
            using (GraphicsPath path = GraphicsHelper.CreateRoundedPath(GraphicsHelper.DeflateRectangle(bounds), Math.Max(radius * 2, 1), edges))
            {
                graphics.FillPath(brush, path);
            }
            using (SolidBrush brush = new SolidBrush(borderColor))
            {
                GraphicsHelper.DrawRoundedBorder(graphics, brush, bounds, radius, borderThickness, borderStyle, edges);
            }
        }

        /// <summary>
        /// The sides' corners lie evenly on the ellipse inside bounds, the first at the top. Each
        /// corner is joined to the one skip places on, so a skip of 1 gives a regular polygon and
        /// 5 sides with a skip of 2 a five-pointed star.
        /// </summary>
        internal static void DrawPolygon(this Graphics graphics, Color fillColor, Color borderColor, int borderThickness, DashStyle borderStyle, int sides, int skip, Rectangle bounds)
        {
            PointF[] points = new PointF[sides];
            float half = borderThickness / 2f;
            for (int i = 0; i < sides; i++)
            {
                double angle = Math.PI * 2 * (i * skip % sides) / sides - Math.PI / 2;
                points[i] = new PointF(bounds.X + bounds.Width / 2f + (float)Math.Cos(angle) * (bounds.Width / 2f - half - 1), bounds.Y + bounds.Height / 2f + (float)Math.Sin(angle) * (bounds.Height / 2f - half - 1));
            }
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(fillColor))
            {
                graphics.FillPolygon(brush, points, FillMode.Winding);
            }
            if (borderThickness >= 1)
            {
                using (Pen pen = new Pen(borderColor, borderThickness) { DashStyle = borderStyle })
                {
                    graphics.DrawPolygon(pen, points);
                }
            }
        }
    }
}
