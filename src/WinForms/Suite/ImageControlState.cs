/*
 * Holds the picture that an image button or image radio button shows in one state (hovered,
 * pressed or checked): the image, its size, offset, rotation and flip. The owning control falls
 * back to its hover or base values for whatever is left unset. Each setter asks the owner to
 * repaint once the owner has assigned itself to Parent.
 */
using Guna.UI2.WinForms.Enums;
using Guna.UI2.WinForms.Interfaces;
using System.ComponentModel;
using System.Drawing;

namespace Guna.UI2.WinForms.Suite
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Description("ImageControlState")]
    public class ImageControlState
    {
        Image image;
        Size imageSize;
        Point imageOffset;
        float imageRotate;
        FlipOrientation imageFlip;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IImageControl Parent { get; set; }

        public override string ToString()
        {
            return string.Empty;
        }

        void InvalidateOwner()
        {
            Parent?.Invalidate();
        }

        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Image), "")]
        [Description("The image shown in this state; unset falls back to the control's image.")]
        public Image Image
        {
            get { return image; }
            set { image = value; InvalidateOwner(); }
        }

        [NotifyParentProperty(true)]
        [Description("The image size in this state; 0, 0 falls back to the control's size.")]
        public Size ImageSize
        {
            get { return imageSize; }
            set { imageSize = value; InvalidateOwner(); }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Point), "0, 0")]
        [Description("The image offset in this state; 0, 0 falls back to the control's offset.")]
        public Point ImageOffset
        {
            get { return imageOffset; }
            set { imageOffset = value; InvalidateOwner(); }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(0f)]
        [Description("The image rotation in degrees in this state.")]
        public float ImageRotate
        {
            get { return imageRotate; }
            set { imageRotate = value; InvalidateOwner(); }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(FlipOrientation.Normal)]
        [Description("The image flip in this state.")]
        public FlipOrientation ImageFlip
        {
            get { return imageFlip; }
            set { imageFlip = value; InvalidateOwner(); }
        }
    }
}
