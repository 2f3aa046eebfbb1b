/*
 * The renderer a Guna2ContextMenuStrip creates for itself and paints with: the professional
 * ToolStrip look, made for the menu that owns it.
 */
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    public class Guna2ToolStripProfessionalRenderer : ToolStripProfessionalRenderer
    {
        public Guna2ToolStripProfessionalRenderer(ContextMenuStrip owner)
        {
        }
    }
}
