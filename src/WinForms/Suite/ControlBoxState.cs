/*
 * The colours a caption button shows while hovered: fill, icon and border. A colour left at
 * Color.Empty is unset, and the button then derives one from its normal colours. Each setter
 * repaints the owning button.
 */
using System.ComponentModel;
using System.Drawing;

namespace Guna.UI2.WinForms.Suite
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Description("ControlBoxState")]
    public class ControlBoxState
    {
        Color fillColor, iconColor, borderColor;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guna2ControlBox Parent { get; set; }

        public override string ToString()
        {
            return string.Empty;
        }

        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The fill color while hovered.")]
        public Color FillColor
        {
            get { return fillColor; }
            set { fillColor = value; Parent?.Invalidate(); }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The icon color while hovered.")]
        public Color IconColor
        {
            get { return iconColor; }
            set { iconColor = value; Parent?.Invalidate(); }
        }

        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The border color while hovered.")]
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Parent?.Invalidate(); }
        }
    }
}
