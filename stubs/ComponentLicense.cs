/*
 * Stand-in for the maker's licence validation, which the form components call from their
 * constructors. No licence can be had here, so Check always refuses by throwing a
 * LicenseException; there is no key, setting or other way to pass it.
 */
using System.ComponentModel;

namespace Guna.UI2.WinForms
{
    internal static class ComponentLicense
    {
        internal static class Validator
        {
            internal static void Check()
            {
                throw new LicenseException(typeof(ComponentLicense), null, "No licence for the form components is available here.");
            }
        }
    }
}
