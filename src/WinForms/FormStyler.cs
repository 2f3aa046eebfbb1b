/*
 * The last styling step MessageDialog runs on its sized, borderless dialog before showing it.
 * The dialog has already styled itself by then (no frame, its own one-pixel border, its colours
 * and fade-in). Apply holds the form within the MinimumSize and MaximumSize set before its Width
 * and Height, since Mono's forms do not clamp a size set after those limits. The minimum is given
 * in the designer's 6×13 font units, while the form's controls were scaled from those to its
 * current font when it was built; the minimum is scaled alike, so that they still fit in it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    internal static class FormStyler
    {
        internal static void Apply(Form form)
        {
            SizeF font = form.CurrentAutoScaleDimensions;
            form.MinimumSize = Size.Round(new SizeF(form.MinimumSize.Width * font.Width / 6f, form.MinimumSize.Height * font.Height / 13f));
            form.Size = new Size(Math.Min(Math.Max(form.Width, form.MinimumSize.Width), form.MaximumSize.Width),
                Math.Min(Math.Max(form.Height, form.MinimumSize.Height), form.MaximumSize.Height));
        }
    }
}
