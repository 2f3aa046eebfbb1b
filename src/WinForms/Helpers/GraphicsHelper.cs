/*
 * Translates ContentAlignment values into TextFormatFlags or StringAlignment, draws padded text,
 * builds and strokes square and rounded border paths, and interpolates colours, keeping no state.
 * DrawText relies on GetTextFormatFlags, which builds on TranslateAlignment and the four static
 * masks. DrawRoundedBorder asks GetRoundedBorderPath for an inset rectangle, which it passes to
 * CreateRoundedPath; that method reads per-corner flags from CustomizableEdges. BlendByBrightness
 * picks a target and delegates to BlendColor. The image helpers scale, flip, rotate and lay out
 * the pictures that the controls draw.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Suite;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Guna.UI2.WinForms.Helpers
{
	internal static class GraphicsHelper
	{
		/// <summary>
		/// Every control assigns this to DoubleBuffered in its constructor.
		/// </summary>
		internal static readonly bool UseDoubleBuffering = true;

		/// <summary>
		/// Each mask ORs the three flags of one column or row. ContentAlignment is a bit set, so a
		/// nonzero AND with a mask shows which column or row a value belongs to.
		/// </summary>
		private static readonly ContentAlignment AnyRight = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;

		private static readonly ContentAlignment AnyBottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;

		private static readonly ContentAlignment AnyCenter = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;

		private static readonly ContentAlignment AnyMiddle = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;

		/// <summary>
		/// The ellipsis and NoPrefix flags follow the arguments, and right-to-left follows
		/// RightToLeft.Yes. TextBoxControl and WordBreak are always added, so text wraps at word
		/// boundaries.
		/// </summary>
		internal static TextFormatFlags GetTextFormatFlags(Control control, ContentAlignment alignment, bool showEllipsis, bool useMnemonic)
		{
			TextFormatFlags textFormatFlags = TranslateAlignment(alignment);
			if (control.RightToLeft == RightToLeft.Yes)
			{
				textFormatFlags |= TextFormatFlags.RightToLeft;
			}
			if (showEllipsis)
			{
				textFormatFlags |= TextFormatFlags.EndEllipsis;
			}
			if (!useMnemonic)
			{
				textFormatFlags |= TextFormatFlags.NoPrefix;
			}
			return textFormatFlags | TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
		}

		internal static TextFormatFlags TranslateAlignment(ContentAlignment alignment)
		{
			return TextFormatFlags.Default | TranslateVerticalFlags(alignment) | TranslateHorizontalFlags(alignment);
		}

		internal static StringAlignment TranslateHorizontalStringAlignment(ContentAlignment alignment)
		{
			if ((alignment & AnyRight) != 0)
			{
				return StringAlignment.Far;
			}
			if ((alignment & AnyCenter) != 0)
			{
				return StringAlignment.Center;
			}
			return StringAlignment.Near;
		}

		internal static TextFormatFlags TranslateVerticalFlags(ContentAlignment alignment)
		{
			if ((alignment & AnyBottom) != 0)
			{
				return TextFormatFlags.Bottom;
			}
			if ((alignment & AnyMiddle) != 0)
			{
				return TextFormatFlags.VerticalCenter;
			}
			// Top alignments end up here. Default is zero, which TextFormatFlags reads as top, just as
			// TranslateHorizontalFlags returns zero for left.
			return TextFormatFlags.Default;
		}

		internal static StringAlignment TranslateVerticalStringAlignment(ContentAlignment alignment)
		{
			if ((alignment & AnyBottom) != 0)
			{
				return StringAlignment.Far;
			}
			if ((alignment & AnyMiddle) != 0)
			{
				return StringAlignment.Center;
			}
			return StringAlignment.Near;
		}

		internal static TextFormatFlags TranslateHorizontalFlags(ContentAlignment alignment)
		{
			if ((alignment & AnyRight) != 0)
			{
				return TextFormatFlags.Right;
			}
			if ((alignment & AnyCenter) != 0)
			{
				return TextFormatFlags.HorizontalCenter;
			}
			return TextFormatFlags.Default;
		}

		internal static void DrawText(Control control, Graphics graphics, string text, Font font, Color color, Rectangle bounds, StringAlignment alignment, bool useTextRenderer, Padding padding, bool wideMargin = false)
		{
			Rectangle rect = bounds;
			// wideMargin insets 10 per side horizontally and 2 vertically; otherwise every side moves
			// in by 3. For bounds 100x30 with zero padding, the default gives (3,3,94,24).
			if (wideMargin)
			{
				rect.X += padding.Left + 10;
				rect.Y += padding.Top + 2;
				rect.Width -= padding.Left + padding.Right + 20;
				rect.Height -= padding.Bottom + padding.Top + 4;
			}
			else
			{
				rect.X += padding.Left + 3;
				rect.Y += padding.Top + 3;
				rect.Width -= padding.Left + padding.Right + 6;
				rect.Height -= padding.Bottom + padding.Top + 6;
			}
			if (useTextRenderer)
			{
				// Only the horizontal part comes from alignment. Every mapped value is a Middle
				// alignment, so this path always centres vertically, shows mnemonics and adds no
				// ellipsis.
				ContentAlignment align = ContentAlignment.MiddleCenter;
				switch (alignment)
				{
				case StringAlignment.Near:
					align = ContentAlignment.MiddleLeft;
					break;
				case StringAlignment.Center:
					align = ContentAlignment.MiddleCenter;
					break;
				case StringAlignment.Far:
					align = ContentAlignment.MiddleRight;
					break;
				}
				TextRenderer.DrawText(graphics, text, font, rect, color, GetTextFormatFlags(control, align, false, true));
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(color))
				using (StringFormat format = new StringFormat
				{
					FormatFlags = StringFormatFlags.LineLimit,
					Alignment = alignment,
					LineAlignment = StringAlignment.Center
				})
				{
					graphics.DrawString(text, font, brush, rect, format);
				}
			}
		}

		/// <summary>
		/// Width and height shrink by 1 so a stroke along the far edges stays within the original pixel
		/// size.
		/// </summary>
		internal static RectangleF DeflateRectangle(RectangleF bounds)
		{
			return new RectangleF(bounds.X, bounds.Y, bounds.Width - 1f, bounds.Height - 1f);
		}

		/// <summary>
		/// A null corners argument rounds all four corners. Arcs go clockwise from the top-left, each
		/// sweeping 90 degrees, and CloseAllFigures joins them with straight edges.
		/// </summary>
		internal static GraphicsPath CreateRoundedPath(RectangleF bounds, float diameter, CustomizableEdges corners)
		{
			RectangleF rect = bounds;
			rect.X -= 0.1f;
			GraphicsPath graphicsPath = new GraphicsPath();
			if (corners == null)
			{
				graphicsPath.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
				graphicsPath.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270f, 90f);
				graphicsPath.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0f, 90f);
				graphicsPath.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90f, 90f);
				graphicsPath.CloseAllFigures();
				return graphicsPath;
			}
			if (corners.TopLeft)
			{
				graphicsPath.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
			}
			else
			{
				// A square corner is still an arc, only 1 by 1, so the figure keeps four arcs and the
				// edges meet almost sharply.
				graphicsPath.AddArc(rect.X, rect.Y, 1f, 1f, 180f, 90f);
			}
			if (corners.TopRight)
			{
				graphicsPath.AddArc(rect.X + rect.Width - diameter, rect.Y, diameter, diameter, 270f, 90f);
			}
			else
			{
				graphicsPath.AddArc(rect.X + rect.Width - 1f, rect.Y, 1f, 1f, 270f, 90f);
			}
			if (corners.BottomRight)
			{
				graphicsPath.AddArc(rect.X + rect.Width - diameter, rect.Y + rect.Height - diameter, diameter, diameter, 0f, 90f);
			}
			else
			{
				graphicsPath.AddArc(rect.X + rect.Width - 1f, rect.Y + rect.Height - 1f, 1f, 1f, 0f, 90f);
			}
			if (corners.BottomLeft)
			{
				graphicsPath.AddArc(rect.X, rect.Y + rect.Height - diameter, diameter, diameter, 90f, 90f);
			}
			else
			{
				graphicsPath.AddArc(rect.X, rect.Y + rect.Height - 1f, 1f, 1f, 90f, 90f);
			}
			graphicsPath.CloseAllFigures();
			return graphicsPath;
		}

		/// <summary>
		/// Nothing is drawn when thickness is below 1. A pen strokes centred on its path, so the
		/// rectangle is inset by half the thickness. Thickness 4 on (0,0,100,50) gives (2,2,96,46), and
		/// the stroke spans 0 to 100.
		/// </summary>
		internal static void DrawBorder(Graphics graphics, Brush brush, Rectangle bounds, int thickness, DashStyle dashStyle = DashStyle.Solid)
		{
			if (thickness >= 1)
			{
				Pen pen = new Pen(brush, thickness);
				try
				{
					pen.DashStyle = dashStyle;
					GraphicsPath graphicsPath = new GraphicsPath();
					RectangleF rectangleF = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					// For thickness 1 there is no offset, but the size still drops by 1, so the far
					// edges sit at Width-1 and Height-1.
					float inset = ((thickness > 1) ? (thickness / 2f) : 0f);
					rectangleF.X += inset;
					rectangleF.Y += inset;
					rectangleF.Width -= thickness;
					rectangleF.Height -= thickness;
					graphicsPath.AddRectangle(rectangleF);
					graphics.DrawPath(pen, graphicsPath);
					graphicsPath.Dispose();
				}
				finally
				{
					if (pen != null)
					{
						pen.Dispose();
					}
				}
			}
		}

		internal static void DrawRoundedBorder(Graphics graphics, Brush brush, Rectangle bounds, int radius, int thickness, DashStyle dashStyle = DashStyle.Solid, CustomizableEdges corners = null)
		{
			if (thickness >= 1)
			{
				GraphicsPath graphicsPath = GetRoundedBorderPath(bounds, radius, thickness, corners);
				Pen pen = new Pen(brush, thickness);
				try
				{
					pen.DashStyle = dashStyle;
					graphics.DrawPath(pen, graphicsPath);
				}
				finally
				{
					if (pen != null)
					{
						pen.Dispose();
					}
					graphicsPath.Dispose();
				}
			}
		}

		/// <summary>
		/// For thickness 1, only the far edges pull in by 1 and the diameter is twice the radius.
		/// Thicker borders are also inset by half the thickness and use a diameter one smaller. For
		/// example, radius 5 and thickness 3 on (0,0,100,40) give (1.5,1.5,96,36) with diameter 9.
		/// </summary>
		internal static GraphicsPath GetRoundedBorderPath(Rectangle bounds, float radius, float thickness, CustomizableEdges corners)
		{
			RectangleF rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			rect.Width -= 1f;
			rect.Height -= 1f;
			if (thickness == 1f)
			{
				return CreateRoundedPath(rect, radius * 2f, corners);
			}
			float inset = thickness / 2f;
			rect.X += inset;
			rect.Y += inset;
			rect.Width -= thickness;
			rect.Height -= thickness;
			return CreateRoundedPath(rect, radius * 2f - 1f, corners);
		}

		/// <summary>
		/// Under RightToLeft.Yes, Left and Right swap. Center and all other RightToLeft settings pass
		/// through unchanged.
		/// </summary>
		internal static HorizontalAlignment RtlTranslateAlignment(RightToLeft rightToLeft, HorizontalAlignment alignment)
		{
			HorizontalAlignment horizontalAlignment = alignment;
			if (rightToLeft == RightToLeft.Yes)
			{
				if (horizontalAlignment == HorizontalAlignment.Left)
				{
					return HorizontalAlignment.Right;
				}
				if (horizontalAlignment == HorizontalAlignment.Right)
				{
					return HorizontalAlignment.Left;
				}
			}
			return horizontalAlignment;
		}

		internal static StringAlignment ToStringAlignment(HorizontalAlignment alignment)
		{
			return alignment switch
			{
				HorizontalAlignment.Left => StringAlignment.Near, 
				HorizontalAlignment.Right => StringAlignment.Far, 
				HorizontalAlignment.Center => StringAlignment.Center, 
				_ => (StringAlignment)alignment, 
			};
		}

		/// <summary>
		/// Colours whose R+G+B is below 382 blend toward darkTarget, and all others toward lightTarget.
		/// For example, (100,100,100) sums to 300 and uses darkTarget. Alpha is not tested.
		/// </summary>
		internal static Color BlendByBrightness(Color color, Color lightTarget, Color darkTarget, int percent)
		{
			checked
			{
				if (color.R + color.G + color.B < 382)
				{
					return BlendColor(percent, color, darkTarget);
				}
				return BlendColor(percent, color, lightTarget);
			}
		}

		/// <summary>
		/// Moves each ARGB channel percent of the way to target: c + (t - c) * percent / 100, rounded
		/// half to even. Red 200 toward 0 at 50 percent becomes 100. A percent outside 0 to 100 can
		/// push a channel out of 0 to 255, and then Color.FromArgb throws ArgumentException.
		/// </summary>
		internal static Color BlendColor(int percent, Color color, Color target)
		{
			if (color == target)
			{
				return color;
			}
			// Below 100 percent, Transparent is replaced by Empty, whose channels are all zero, so
			// fading runs toward transparent black rather than transparent white.
			if (percent < 100)
			{
				if (color == Color.Transparent)
				{
					color = Color.Empty;
				}
				if (target == Color.Transparent)
				{
					target = Color.Empty;
				}
			}
			int alpha = color.A;
			int red = color.R;
			int green = color.G;
			int blue = color.B;
			int targetAlpha = target.A;
			int targetRed = target.R;
			int targetGreen = target.G;
			int targetBlue = target.B;
			double blendedAlpha = Math.Round(alpha + checked((targetAlpha - alpha) * percent) * 0.01, 0);
			double blendedRed = Math.Round(red + checked((targetRed - red) * percent) * 0.01);
			double blendedGreen = Math.Round(green + checked((targetGreen - green) * percent) * 0.01, 0);
			double blendedBlue = Math.Round(blue + checked((targetBlue - blue) * percent) * 0.01);
			return Color.FromArgb((int)blendedAlpha, (int)blendedRed, (int)blendedGreen, (int)blendedBlue);
		}

		/// <summary>
		/// Blends only R, G and B as BlendColor does, and always returns full alpha. A Transparent or
		/// Empty color becomes Black. A Transparent or Empty target becomes color, so the call returns
		/// color unchanged.
		/// </summary>
		internal static Color MixColor(int percent, Color color, Color target)
		{
			if (color == Color.Transparent | color == Color.Empty)
			{
				color = Color.Black;
			}
			if (target == Color.Transparent | target == Color.Empty)
			{
				target = color;
			}
			if (color == target)
			{
				return color;
			}
			int red = color.R;
			int green = color.G;
			int blue = color.B;
			int targetRed = target.R;
			int targetGreen = target.G;
			int targetBlue = target.B;
			double blendedRed = Math.Round(red + checked((targetRed - red) * percent) * 0.01, 0);
			double blendedGreen = Math.Round(green + checked((targetGreen - green) * percent) * 0.01, 0);
			double blendedBlue = Math.Round(blue + checked((targetBlue - blue) * percent) * 0.01, 0);
			return Color.FromArgb(255, (int)blendedRed, (int)blendedGreen, (int)blendedBlue);
		}

		/// <summary>
		/// The offset that centres size within containerSize: an image 20 high in a control 50 high
		/// starts 15 down.
		/// </summary>
		internal static int GetCenterOffset(int size, int containerSize)
		{
			return (containerSize - size) / 2;
		}

		/// <summary>
		/// Strokes the ellipse inscribed in bounds, inset by half the thickness as DrawBorder is.
		/// </summary>
		internal static void DrawCircleBorder(Graphics graphics, Brush brush, Rectangle bounds, int thickness, DashStyle dashStyle = DashStyle.Solid)
		{
			if (thickness >= 1)
			{
				using (Pen pen = new Pen(brush, thickness) { DashStyle = dashStyle })
				{
					float inset = (thickness > 1) ? (thickness / 2f) : 0f;
					graphics.DrawEllipse(pen, bounds.X + inset, bounds.Y + inset, bounds.Width - thickness, bounds.Height - thickness);
				}
			}
		}

		/// <summary>
		/// Fills a strip along each side as wide as that side of thickness. With a radius, the strips
		/// are clipped to the rounded outline so that they follow the corners.
		/// </summary>
		internal static void DrawCustomBorder(Graphics graphics, Color color, Rectangle bounds, Padding thickness, int radius = 0, CustomizableEdges corners = null)
		{
			if (thickness == Padding.Empty)
			{
				return;
			}
			GraphicsState state = graphics.Save();
			using (SolidBrush brush = new SolidBrush(color))
			using (GraphicsPath path = CreateRoundedPath(DeflateRectangle(bounds), Math.Max(radius * 2, 1), corners))
			{
				if (radius > 0)
				{
					graphics.SetClip(path, CombineMode.Intersect);
				}
				graphics.FillRectangle(brush, bounds.X, bounds.Y, thickness.Left, bounds.Height);
				graphics.FillRectangle(brush, bounds.X, bounds.Y, bounds.Width, thickness.Top);
				graphics.FillRectangle(brush, bounds.Right - thickness.Right, bounds.Y, thickness.Right, bounds.Height);
				graphics.FillRectangle(brush, bounds.X, bounds.Bottom - thickness.Bottom, bounds.Width, thickness.Bottom);
			}
			graphics.Restore(state);
		}

		/// <summary>
		/// A scaled copy of image; the caller owns it.
		/// </summary>
		internal static Bitmap ResizeImage(Image image, int width, int height)
		{
			Bitmap bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
			}
			return bitmap;
		}

		/// <summary>
		/// A copy of image, mirrored by flip and then turned by angle degrees clockwise about its
		/// centre on a canvas of the same size. Normal and 0 give an unchanged copy.
		/// </summary>
		internal static Image FlipRotateImage(Image image, FlipOrientation flip, float angle)
		{
			// The mirror is drawn through a negative scale: libgdiplus leaves a bitmap unchanged on
			// RotateFlip with a flip-only type.
			Bitmap flipped = new Bitmap(image.Width, image.Height);
			using (Graphics graphics = Graphics.FromImage(flipped))
			{
				if (flip == FlipOrientation.Horizontal)
				{
					graphics.TranslateTransform(image.Width, 0);
					graphics.ScaleTransform(-1, 1);
				}
				else if (flip == FlipOrientation.Vertical)
				{
					graphics.TranslateTransform(0, image.Height);
					graphics.ScaleTransform(1, -1);
				}
				graphics.DrawImage(image, 0, 0, image.Width, image.Height);
			}
			if (angle % 360f == 0f)
			{
				return flipped;
			}
			Bitmap rotated = new Bitmap(flipped.Width, flipped.Height);
			using (Graphics graphics = Graphics.FromImage(rotated))
			{
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.TranslateTransform(flipped.Width / 2f, flipped.Height / 2f);
				graphics.RotateTransform(angle);
				graphics.TranslateTransform(-flipped.Width / 2f, -flipped.Height / 2f);
				graphics.DrawImage(flipped, 0, 0, flipped.Width, flipped.Height);
			}
			flipped.Dispose();
			return rotated;
		}

		/// <summary>
		/// Where a picture box with this size mode draws image inside bounds less padding: Normal and
		/// AutoSize at the top-left at the image's size, StretchImage filling it, CenterImage centred
		/// at the image's size, Zoom scaled to fit with its aspect ratio kept and centred.
		/// </summary>
		internal static Rectangle GetImageRectangle(Image image, Rectangle bounds, Padding padding, PictureBoxSizeMode sizeMode)
		{
			Rectangle area = new Rectangle(bounds.X + padding.Left, bounds.Y + padding.Top, bounds.Width - padding.Horizontal, bounds.Height - padding.Vertical);
			Size size = image.Size;
			switch (sizeMode)
			{
			case PictureBoxSizeMode.StretchImage:
				return area;
			case PictureBoxSizeMode.CenterImage:
				return new Rectangle(area.X + GetCenterOffset(size.Width, area.Width), area.Y + GetCenterOffset(size.Height, area.Height), size.Width, size.Height);
			case PictureBoxSizeMode.Zoom:
				float scale = Math.Min(area.Width / (float)size.Width, area.Height / (float)size.Height);
				size = new Size((int)(size.Width * scale), (int)(size.Height * scale));
				return new Rectangle(area.X + GetCenterOffset(size.Width, area.Width), area.Y + GetCenterOffset(size.Height, area.Height), size.Width, size.Height);
			default:
				return new Rectangle(area.Location, size);
			}
		}

		/// <summary>
		/// The ellipse that fits bounds with its far edges inside it, as a stroke or fill needs.
		/// </summary>
		internal static Rectangle GetEllipseBounds(Rectangle bounds)
		{
			return new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}

		/// <summary>
		/// Draws a background image within clipRect, laid out in bounds as a panel lays out its
		/// BackgroundImage: Tile repeats it from bounds' corner moved by scrollOffset, the other layouts
		/// place it as the matching picture-box size mode does, mirrored under right-to-left.
		/// </summary>
		internal static void DrawImageInGraphics(Graphics graphics, Image image, ImageLayout layout, Rectangle bounds, Rectangle clipRect, Point scrollOffset, RightToLeft rightToLeft)
		{
			GraphicsState state = graphics.Save();
			graphics.SetClip(clipRect, CombineMode.Intersect);
			if (layout == ImageLayout.Tile)
			{
				using (TextureBrush brush = new TextureBrush(image))
				{
					brush.TranslateTransform(bounds.X + scrollOffset.X, bounds.Y + scrollOffset.Y);
					graphics.FillRectangle(brush, bounds);
				}
			}
			else
			{
				PictureBoxSizeMode sizeMode = (layout == ImageLayout.Stretch) ? PictureBoxSizeMode.StretchImage : ((layout == ImageLayout.Center) ? PictureBoxSizeMode.CenterImage : ((layout == ImageLayout.Zoom) ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.Normal));
				Rectangle rect = GetImageRectangle(image, bounds, Padding.Empty, sizeMode);
				if (rightToLeft == RightToLeft.Yes)
				{
					rect.X = bounds.Right - (rect.Right - bounds.X);
				}
				// A scaled image of more than one pixel is read from half a pixel inside its edges,
				// so interpolation does not blend its outer pixels with the empty space beyond them.
				if (rect.Size != image.Size && image.Width > 1 && image.Height > 1)
					graphics.DrawImage(image, rect, new RectangleF(0.5f, 0.5f, image.Width - 1, image.Height - 1), GraphicsUnit.Pixel);
				else
					graphics.DrawImage(image, rect);
			}
			graphics.Restore(state);
		}
	}
}
