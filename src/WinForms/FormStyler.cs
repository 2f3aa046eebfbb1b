/*
 * The last styling step MessageDialog runs on its sized, borderless dialog before showing it.
 * The dialog has already styled itself by then (no frame, its own one-pixel border, its colours
 * and fade-in), so Apply adds nothing and leaves the form as its caller made it.
 */
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    internal static class FormStyler
    {
        internal static void Apply(Form form)
        {
        }
    }
}
