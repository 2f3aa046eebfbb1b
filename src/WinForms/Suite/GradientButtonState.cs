/*
 * One visual state of a gradient button: the colours, image and font of a ButtonState plus the
 * second fill colour that the gradient runs to. Setting it repaints the owner, as the others do.
 */
using System.ComponentModel;
using System.Drawing;

namespace Guna.UI2.WinForms.Suite
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Description("Button State")]
    public class GradientButtonState : ButtonState
    {
        Color fillColor2;

        [NotifyParentProperty(true)]
        [DefaultValue(typeof(Color), "")]
        [Description("The second fill color of the gradient in this state.")]
        public virtual Color FillColor2
        {
            get { return fillColor2; }
            set
            {
                if (fillColor2 != value)
                {
                    fillColor2 = value;
                    InvalidateOwner();
                }
            }
        }
    }
}
