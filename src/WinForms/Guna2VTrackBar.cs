/*
 * Derives from Guna2TrackBar and changes only the window style used when its native handle is
 * created.
 */
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxItem(true)]
    [Description("A vertical TrackBar Control")]
    [ToolboxBitmap(typeof(TrackBar))]
    public class Guna2VTrackBar : Guna2TrackBar
    {
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {
                CreateParams createParams = base.CreateParams;
                // OR keeps every style flag the base class set and adds bit 1.
                createParams.Style |= 1;
                return createParams;
            }
        }
    }
}
