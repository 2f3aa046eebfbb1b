/*
 * Holds the image settings of a custom button (normal, hovered and checked images plus their
 * shared size, offset and alignment) as one property group that the designer can expand. Each
 * setter stores the new value and then calls InvalidateOwner, which asks the owning control to
 * repaint. Parent is hidden from the property grid and never serialized, so repaints start only
 * once the owning control assigns itself to Parent. Until then, setters only store values.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Guna.UI2.WinForms.Interfaces;

namespace Guna.UI2.WinForms.Suite
{
    /// <summary>
    /// ExpandableObjectConverter lets the property grid show these properties nested under the
    /// owning control's property instead of as one opaque value.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Description("ButtonCustomImages")]
    public class ButtonImages
    {
        /// <summary>
        /// Owner that is repainted on every change. It stays null until Parent is assigned.
        /// </summary>
        ICustomButtonControl parent;
        Image image;
        Image hoveredImage;
        Image checkedImage;
        /// <summary>
        /// Matches the DefaultValue of "20, 20" on ImageSize, so the designer treats an untouched
        /// size as the default and does not serialize it.
        /// </summary>
        Size imageSize = new Size(20, 20);
        Point imageOffset;
        /// <summary>
        /// HorizontalAlignment.Right has the value 1, which matches the DefaultValue(1) on
        /// ImageAlign, so an untouched alignment counts as unchanged.
        /// </summary>
        HorizontalAlignment align = HorizontalAlignment.Right;

        /// <summary>
        /// Hidden and not serialized because the owner is wired up in code, not stored with the
        /// form.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICustomButtonControl Parent
        {
            get { return parent; }
            set
            {
                // Assigning a new owner does not trigger a repaint. Only later property changes
                // do.
                if(parent != value)
                {
                    parent = value;
                }
            }
        }

        /// <summary>
        /// Returns an empty string so the collapsed property-grid row shows no text next to the
        /// expander.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        void InvalidateOwner()
        {
            // Does nothing while no owner is assigned, so setters are harmless before wiring.
            Parent?.Invalidate();
        }

        /// <summary>
        /// Image
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Image), "")]
        [Description("The control's image.")]
        public Image Image
        {
            get { return image; }
            set
            {
                // Repaints on every assignment, even when the same image is assigned again. The
                // previous image is not disposed, so its owner remains responsible for it.
                image = value;
                InvalidateOwner();
            }
        }

        /// <summary>
        /// Hovered Image
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Image), "")]
        [Description("The Image that will be applied when the cursor hovers over the control.")]
        public Image HoveredImage
        {
            get { return hoveredImage; }
            set
            {
                hoveredImage = value;
                InvalidateOwner();
            }
        }

        /// <summary>
        /// Checked Image
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Image), "")]
        [Description("The Image that will be applied when the control is checked.")]
        public Image CheckedImage
        {
            get { return checkedImage; }
            set
            {
                checkedImage = value;
                InvalidateOwner();
            }
        }

        /// <summary>
        /// Image size
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Size), "20, 20")]
        [Description("The size of the control's image.")]
        public Size ImageSize
        {
            get { return imageSize; }
            set
            {
                // Not validated. Zero or negative sizes are stored as given and passed to the
                // owner's drawing.
                imageSize = value;
                InvalidateOwner();
            }
        }

        /// <summary>
        /// Image Offset
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Point), "0, 0")]
        [Description("Setting the position of the control's image.")]
        public Point ImageOffset
        {
            get { return imageOffset; }
            set
            {
                // The offset is stored as a point with no clamping. Applying it when drawing is
                // left to the owner.
                imageOffset = value;
                InvalidateOwner();
            }
        }

        /// <summary>
        /// Image align
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(1)]
        [Description("The control's image alignment.")]
        public HorizontalAlignment ImageAlign
        {
            get { return align; }
            set
            {
                align = value;
                InvalidateOwner();
            }
        }
    }
}
