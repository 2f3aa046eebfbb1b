/*
 * What the state objects and sibling radio buttons need of a button: a repaint, Checked, and the
 * colours, font and image that a state reads or writes.
 */
using System.Drawing;

namespace Guna.UI2.WinForms.Interfaces
{
    public interface ICustomButtonControl
    {
        bool Checked { get; set; }
        Color BorderColor { get; set; }
        Color CustomBorderColor { get; set; }
        Color FillColor { get; set; }
        Color ForeColor { get; set; }
        Font Font { get; set; }
        Image Image { get; set; }
        void Invalidate();
    }
}
