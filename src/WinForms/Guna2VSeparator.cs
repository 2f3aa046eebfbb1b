/*
 * Separator drawn by Guna2Separator, switched to vertical orientation once at construction through
 * SetOrientation.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [Description("A vertical Separator Control")]
    public class Guna2VSeparator : Guna2Separator
    {
        public Guna2VSeparator()
        {
            SetOrientation(Orientation.Vertical);
        }
    }
}
