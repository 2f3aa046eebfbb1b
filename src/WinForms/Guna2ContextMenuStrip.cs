/*
 * Context menu that is painted by a renderer it creates for itself and exposes for designer
 * editing, with a check for design time.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(System.Windows.Forms.ContextMenuStrip))]
    [Description("A ContextMenuStrip component.")]
    public class Guna2ContextMenuStrip : ContextMenuStrip
    {

        [Description("Gets a value that indicates whether the Component is currently in design mode.")]
        [Browsable(false)]
        public bool IsDesignMode { get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; } }


        private Guna2ToolStripProfessionalRenderer _renderStyle ;

        [Category("Guna Properties")]
        [Browsable(true)]
        [Description("The style to be applied when rendering the context menu strip.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual Guna2ToolStripProfessionalRenderer RenderStyle { get => _renderStyle; set => _renderStyle = value; }

        public Guna2ContextMenuStrip()
        {
            RenderStyle = new Guna2ToolStripProfessionalRenderer(this);
            // Shares the same object, so edits made through RenderStyle change how the menu is
            // painted.
            Renderer = RenderStyle;
        }

    }
}
