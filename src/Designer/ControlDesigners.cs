/*
 * The designers that the controls name in their [Designer] attributes and that offer no smart-tag
 * panel of their own: the forms designer gets the standard control behaviour from each.
 */
using System.Windows.Forms.Design;

namespace Guna.UI2.Designer
{
    public class ButtonDesigner : ControlDesigner
    {
    }

    public class CirclePictureBoxDesigner : ControlDesigner
    {
    }

    public class SeparatorDesigner : ControlDesigner
    {
    }

    public class ShapesDesigner : ControlDesigner
    {
    }

    public class ImageButtonDesigner : ControlDesigner
    {
    }

    public class ImageRadioButtonDesigner : ControlDesigner
    {
    }
}
