/*
 * Holds one visual state of a custom button (fill, fore, border and custom border colours, an
 * image and a font) as an expandable property group. Each setter compares the new value with the
 * stored one. Only when they differ does it store the value and call InvalidateOwner to have the
 * owning control repaint, which does nothing until Parent is set. Unassigned colours stay
 * Color.Empty, and the image and font stay null. Every member is virtual, so derived state classes
 * can replace getters or setters.
 */
using System.Drawing;
using System.ComponentModel;
using Guna.UI2.WinForms.Interfaces;

namespace Guna.UI2.WinForms.Suite
{
    /// <summary>
    /// Lets the property grid expand this state into its individual colour, image and font entries.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Description("Button State")]
    public class ButtonState
    {
        /// <summary>
        /// Set by the owning control. While null, property changes are stored without any repaint.
        /// </summary>
        ICustomButtonControl parent = null;
        /// <summary>
        /// These default to Color.Empty, the default value of the Color struct, until a value is
        /// assigned.
        /// </summary>
        Color fillColor, foreColor, borderColor, customBorderColor;
        Image image;
        Font font;

        /// <summary>
        /// Kept out of the property grid and out of designer serialization, since the link to the
        /// owner is made in code.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ICustomButtonControl Parent
        {
            get { return parent; }
            set
            {
                // Changing the owner never repaints by itself. Only later property changes do.
                if (parent != value)
                {
                    parent = value;
                }
            }
        }

        /// <summary>
        /// Internal, so other code in the same assembly can force the owner to repaint without
        /// changing a property.
        /// </summary>
        internal void InvalidateOwner()
        {
            Parent?.Invalidate();
        }

        public override string ToString()
        {
            // An empty string keeps the collapsed property-grid row blank.
            return string.Empty;
        }

        /// <summary>
        /// Fill
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Color), "")]
        [Description("The controls' fill color")]
        public virtual Color FillColor
        {
            get { return fillColor; }
            set
            {
                // Color's == operator also compares known-colour and name state, so replacing
                // Color.Red with Color.FromArgb(255, 0, 0) counts as a change and repaints.
                if(fillColor != value)
                {
                    fillColor = value;
                    InvalidateOwner();
                }
            }
        }

        /// <summary>
        /// ForeColor
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Color), "")]
        [Description("The controls' ForeColor")]
        public virtual Color ForeColor
        {
            get { return foreColor; }
            set
            {
                if (foreColor != value)
                {
                    foreColor = value;
                    InvalidateOwner();
                }
            }
        }

        /// <summary>
        /// BorderColor
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Color), "")]
        [Description("The controls' border color")]
        public virtual Color BorderColor
        {
            get { return borderColor; }
            set
            {
                if (borderColor != value)
                {
                    borderColor = value;
                    InvalidateOwner();
                }
            }
        }

        /// <summary>
        /// Custom BorderColor
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Color), "")]
        [Description("The controls' custom border color")]
        public virtual Color CustomBorderColor
        {
            get { return customBorderColor; }
            set
            {
                if (customBorderColor != value)
                {
                    customBorderColor = value;
                    InvalidateOwner();
                }
            }
        }

        /// <summary>
        /// Image
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Image), "")]
        [Description("The controls' image")]
        public virtual Image Image
        {
            get { return image; }
            set
            {
                // Image is compared by reference. Reassigning the same instance does nothing,
                // while a separate but identical image repaints. The replaced image is not
                // disposed here.
                if (image != value)
                {
                    image = value;
                    InvalidateOwner();
                }
            }
        }

        /// <summary>
        /// Font
        /// </summary>
        [Browsable(true)]
        [NotifyParentProperty(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Font), "")]
        [Description("The controls' font style")]
        public virtual Font Font
        {
            get { return font; }
            set
            {
                // Only a value that differs by != causes a repaint. The previous font is not
                // disposed, so its owner keeps responsibility for it.
                if (font != value)
                {
                    font = value;
                    InvalidateOwner();
                }
            }
        }
    }
}
