/*
 * The images that the controls load by default. No art ships with the library: each is a blank,
 * transparent placeholder of the size its control draws, made new on every read as a resource
 * accessor would.
 */
using System.Drawing;

namespace Guna.UI2.WinForms.Properties
{
    internal static class Resources
    {
        internal static Bitmap DefaultImage => new Bitmap(64, 64);
        internal static Bitmap RadioButtonUnchecked => new Bitmap(20, 20);
        internal static Bitmap RadioButtonChecked => new Bitmap(20, 20);
        internal static Bitmap infomarion => new Bitmap(48, 48);
        internal static Bitmap question => new Bitmap(48, 48);
        internal static Bitmap error => new Bitmap(48, 48);
        internal static Bitmap warning => new Bitmap(48, 48);
    }
}
