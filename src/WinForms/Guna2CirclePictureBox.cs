/*
 * Shows a picture clipped to a circle. Setting ImageLocation loads an image from a file path or
 * web address into Image, and falls back to ErrorImage on any failure. Each paint renders the
 * image, flipped and rotated by ImageFlip and ImageRotate, into a control-sized bitmap. That
 * bitmap becomes a texture brush that fills an ellipse. When UseTransparentBackground is on, the
 * background pass first copies sibling controls that sit behind this one and overlap it, so the
 * area outside the circle looks see-through.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Interfaces;
using Guna.UI2.WinForms.Suite;

namespace Guna.UI2.WinForms
{
	[ToolboxBitmap(typeof(PictureBox))]
	[ToolboxItem(true)]
	[Description("Advanced circle picturebox.")]
	[Designer(typeof(Guna.UI2.Designer.CirclePictureBoxDesigner))]
	public class Guna2CirclePictureBox : PictureBox, IControl
	{
		private float imageRotate;

		private FlipOrientation imageFlip;

		private string imageLocation;

		private StreamReader localImageReader;

		private Stream remoteImageStream;

		private ShadowDecoration shadowDecoration;

		private bool useTransparentBackground;

		public bool IsDesignMode
		{
			get
			{
				// Reports the design-time state from LicenseManager rather than from Site.
				return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
			}
		}

		private Color fillColor = Color.White;
		
		public Guna2CirclePictureBox()
		{
			// User painting, transparent BackColor support and double buffering are what let
			// OnPaintBackground and OnPaint draw everything themselves.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, value: true);
			DoubleBuffered = Guna.UI2.WinForms.Helpers.GraphicsHelper.UseDoubleBuffering;
			// The shadow is created in circle mode so it follows the round shape by default.
			shadowDecoration = new ShadowDecoration(this);
			shadowDecoration.Mode = Enums.ShadowMode.Circle;
			shadowDecoration.Parent = this;
			Size = new Size(64, 64);
		}

		[DefaultValue(0d)]
		[Browsable(true)]
		[Description("Set image rotation from 0 to 360.")]
		public virtual float ImageRotate
		{
			get
			{
				return imageRotate;
			}
			set
			{
				// Setting the same angle does nothing and causes no repaint.
				if (value != imageRotate)
				{
					// Out-of-range angles reset to zero instead of wrapping: 400 becomes 0, while
					// 360 and 0 are kept as given.
					if (value > 360f || value < 0f)
					{
						imageRotate = 0f;
					}
					else
					{
						imageRotate = value;
					}
					Invalidate();
				}
			}
		}

		[Description("Set the image orientation to flip the image.")]
		[DefaultValue(FlipOrientation.Normal)]
		[Browsable(true)]
		public virtual FlipOrientation ImageFlip
		{
			get
			{
				return imageFlip;
			}
			set
			{
				if (imageFlip != value)
				{
					imageFlip = value;
					Invalidate();
				}
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(null)]
		[Localizable(true)]
		public string ImageLocation
		{
			get
			{
				return imageLocation;
			}
			set
			{
				// Every assignment reloads the image, even when the path is unchanged.
				imageLocation = value;
				LoadImageFromLocation();
			}
		}

		private Uri ResolveUri(string location)
		{
			try
			{
				// Absolute paths and URLs parse directly. A relative path like "pics/a.png"
				// throws, and is then resolved against the current directory.
				return new Uri(location);
			}
			catch (UriFormatException)
			{
				location = Path.GetFullPath(location);
				return new Uri(location);
			}
		}

		private void DisposeImageStreams()
		{
			if (localImageReader != null)
			{
				localImageReader.Dispose();
				localImageReader = null;
			}
			if (remoteImageStream != null)
			{
				remoteImageStream.Dispose();
				remoteImageStream = null;
			}
		}

		private void LoadImageFromLocation()
		{
			// Releases any streams from an earlier load before opening new ones.
			DisposeImageStreams();
			Image image = null;
			try
			{
				if (imageLocation != null)
				{
					// Both a null and an empty location show ErrorImage.
					if (imageLocation.Length != 0)
					{
						Uri uri = ResolveUri(imageLocation);
						if (uri.IsFile)
						{
							localImageReader = new StreamReader(uri.LocalPath);
							image = Image.FromStream(localImageReader.BaseStream);
						}
						else
						{
							using (WebClient webClient = new WebClient())
							{
								remoteImageStream = webClient.OpenRead(uri.ToString());
								image = Image.FromStream(remoteImageStream);
							}
						}
					}
					else
					{
						image = ErrorImage;
					}
				}
				else
				{
					image = ErrorImage;
				}
			}
			catch
			{
				// Any failure, such as a missing file, a bad URI, a network error or undecodable
				// data, shows ErrorImage instead of throwing.
				image = ErrorImage;
			}
			DisposeImageStreams();
			// Image keeps its old value when the chosen image is null, for example when ErrorImage
			// is null.
			if (image != null)
			{
				Image = image;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Shadow property of the control.")]
		public virtual ShadowDecoration ShadowDecoration
		{
			get
			{
				return shadowDecoration;
			}
			set
			{
				if (shadowDecoration != value)
				{
					shadowDecoration = value;
					if (shadowDecoration != null)
					{
						// Binds a replacement decoration to this control. Assigning null is
						// allowed and skips the binding.
						shadowDecoration.Parent = this;
					}
				}
			}
		}

		[Browsable(true)]
		[DefaultValue(typeof(Color), "White")]
		[Description("The BackColor that will fill the control.")]
		public virtual Color FillColor
		{
			get
			{
				return fillColor;
			}
			set
			{
				fillColor = value;
				Invalidate();
			}
		}

		[Description("If true, the background will allow a transparent color.")]
		[DefaultValue(false)]
		[Browsable(true)]
		public virtual bool UseTransparentBackground
		{
			get
			{
				return useTransparentBackground;
			}
			set
			{
				useTransparentBackground = value;
				Invalidate();
			}
		}

		private void DrawTransparentBackground(Graphics graphics)
		{
			// The transparency pass runs only when enabled.
			if (!useTransparentBackground)
			{
				return;
			}
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			graphics.CompositingQuality = CompositingQuality.GammaCorrected;
			if (base.Parent == null)
			{
				return;
			}
			// Forces BackColor to Transparent so the base background pass leaves the copied
			// siblings visible.
			if (BackColor != Color.Transparent)
			{
				BackColor = Color.Transparent;
			}
			int childIndex = base.Parent.Controls.GetChildIndex(this);
			int lastIndex = base.Parent.Controls.Count - 1;
			// Higher child indexes sit further back in z-order, so this walks from the back-most
			// sibling toward the one just behind this control. Nearer siblings are drawn over
			// farther ones.
			for (int index = lastIndex; index >= childIndex + 1; index--)
			{
				Control control = base.Parent.Controls[index];
				if (control.Bounds.IntersectsWith(base.Bounds) && control.Visible)
				{
					Bitmap bitmap = new Bitmap(control.Width, control.Height, graphics);
					control.DrawToBitmap(bitmap, control.ClientRectangle);
					// Moves the origin to the sibling's position relative to this control. With
					// the sibling's Left at 10 and this control's Left at 30, it shifts by -20,
					// draws, and then shifts back by +20.
					graphics.TranslateTransform(control.Left - base.Left, control.Top - base.Top);
					graphics.DrawImageUnscaled(bitmap, Point.Empty);
					graphics.TranslateTransform(base.Left - control.Left, base.Top - control.Top);
					bitmap.Dispose();
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			DrawTransparentBackground(e.Graphics);
		}

		private Bitmap CreateImageBitmap()
		{
			float rotate = imageRotate;
			FlipOrientation orientation = imageFlip;
			Bitmap bitmap = new Bitmap(Width, Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			// With no image, the bitmap is filled with FillColor so the circle still shows a solid
			// color.
			if (Image == null)
			{
				using (SolidBrush brush = new SolidBrush(fillColor))
				{
					graphics.FillRectangle(brush, ClientRectangle);
				}
				graphics.Dispose();
				return bitmap;
			}
			// Advances animated images such as GIFs to their current frame before drawing.
			ImageAnimator.UpdateFrames(Image);
			using (Image image = Guna.UI2.WinForms.Helpers.GraphicsHelper.FlipRotateImage(Image, orientation, rotate))
			{
				graphics.DrawImage(image, Guna.UI2.WinForms.Helpers.GraphicsHelper.GetImageRectangle(Image, ClientRectangle, Padding, SizeMode));
			}
			graphics.Dispose();
			return bitmap;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Skips drawing only when there is no image and FillColor is Empty, which leaves just
			// the background.
			if (Image != null || fillColor != Color.Empty)
			{
				using (Bitmap bitmap = CreateImageBitmap())
				using (TextureBrush textureBrush = new TextureBrush(bitmap))
				{
					using (GraphicsPath graphicsPath = new GraphicsPath())
					{
						// The ellipse path clips the rectangular bitmap to a circle. Pixels
						// outside it are never painted.
						graphicsPath.AddEllipse(Guna.UI2.WinForms.Helpers.GraphicsHelper.GetEllipseBounds(ClientRectangle));
						graphics.FillPath(textureBrush, graphicsPath);
					}
				}
			}
		}
	}
}
