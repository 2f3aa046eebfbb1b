/*
 * Marks a control of this library and lets shared parts, such as the shadow decoration, ask
 * whether it is being designed.
 */
namespace Guna.UI2.WinForms.Interfaces
{
    public interface IControl
    {
        bool IsDesignMode { get; }
    }
}
