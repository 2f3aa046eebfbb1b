/*
 * Offers the Animator transition engine as a toolbox component; the subclass adds nothing but a
 * license check in its constructor.
 */
namespace Guna.UI2.WinForms
{
    using Guna.UI2.AnimatorNS;
    using System.ComponentModel;
    using System.Windows.Forms;

    [ToolboxItem(true)]
    [Description("A transition component, integrate beautiful control transitions in your applications.")]
    public class Guna2Transition : Animator
    {
        public Guna2Transition()
        {
            ComponentLicense.Validator.Check();
        }
    }
}
