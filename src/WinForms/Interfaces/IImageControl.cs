/*
 * An image control whose per-state images ask it to repaint when they change.
 */
namespace Guna.UI2.WinForms.Interfaces
{
    public interface IImageControl
    {
        void Invalidate();
    }
}
