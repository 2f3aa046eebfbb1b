/*
 * Guna2ProgressIndicator preset to the Windows style with circles scaled by 1.5; its overrides
 * only forward to the base class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(ProgressBar))]
    [Description("A Windows ProgressIndicator Control.")]
    public class Guna2WinProgressIndicator : Guna2ProgressIndicator
    {
        public Guna2WinProgressIndicator()
        {
            // These match the DefaultValue attributes below, so the designer treats a new control
            // as unchanged and serializes neither.
            base.Style = Enums.ProgressIndicatorStyle.Windows;
            base.CircleSize = 1.5f;
        }

        /// <summary>
        /// Browsable(false) hides Style from the property grid; code can still set it.
        /// </summary>
        [DefaultValue(Enums.ProgressIndicatorStyle.Windows)]
        [Browsable(false)]
        [Description("The progress style of the ProressIndicator control.")]
        public override Enums.ProgressIndicatorStyle Style
        {
            get => base.Style;
            set => base.Style = value;
        }


        [Description("Gets or sets the scale for the circles.")]
        [Category("Appearance")]
        [DefaultValue(1.5f)]
        public override float CircleSize
        {
            get => base.CircleSize;
            set => base.CircleSize = value;
        }


    }
}
