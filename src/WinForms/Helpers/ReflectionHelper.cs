/*
 * Sets a property by name, whatever its access, for the few framework properties that a control
 * must set on a form it does not own (Form.MaximizedBounds is protected).
 */
using System.Reflection;

namespace Guna.UI2.WinForms.Helpers
{
    internal static class ReflectionHelper
    {
        internal static void SetProperty(object target, string name, object value)
        {
            target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value, null);
        }
    }
}
