/*
 * Adds a smart-tag panel to a Guna2TrackBar in the form designer, built the same way as the text
 * box panel. TrackBarDesigner lazily creates one TrackBarActionList. That list's pass-through
 * properties read the slider directly and write through the slider's PropertyDescriptors looked up
 * by name. GetSortedActionItems selects which of those properties the panel displays and groups
 * them under Design and Behaviour headings.
 */
namespace Guna.UI2.Designer
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Security.Permissions;
    using System.Windows.Forms.Design;
    using System.Windows.Forms.Design.Behavior;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using Guna.UI2;
    using Guna.UI2.WinForms;
    using Guna.UI2.WinForms.Enums;

    /// <summary>
    /// Demands full trust under code access security, as TextBoxDesigner does.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class TrackBarDesigner : ControlDesigner
    {
        private DesignerActionListCollection actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Built once on first read; later reads return the same cached list.
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(new TrackBarActionList(this.Component));
                }
                return actionLists;
            }
        }

        // DesignTime Class
        public class TrackBarActionList : DesignerActionList
        {
            /// <summary>
            /// Null when the component is not a Guna2TrackBar, which makes every getter throw
            /// NullReferenceException.
            /// </summary>
            private Guna2TrackBar source;
            private DesignerActionUIService service;

            public TrackBarActionList(IComponent component) : base(component)
            {
                this.source = component as Guna2TrackBar;
                this.service = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }

            /// <summary>
            /// Throws ArgumentException when the slider has no property with that name. That only
            /// happens when the matching setter is used.
            /// </summary>
            private PropertyDescriptor GetProperty(string propertyName)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(source)[propertyName];
                if (property == null) throw new ArgumentException("Matching property not found!", propertyName);
                return property;
            }

            /// <summary>
            /// Setters go through the descriptor so the designer host sees each change. Assigning
            /// to source directly would bypass it.
            /// </summary>
            public bool IndicateFocus { get { return source.IndicateFocus; } set { GetProperty("IndicateFocus").SetValue(source, value); } }
            public int Value { get { return source.Value; } set { GetProperty("Value").SetValue(source, value); } }
            public int Maximum { get { return source.Maximum; } set { GetProperty("Maximum").SetValue(source, value); } }
            public int Minimum { get { return source.Minimum; } set { GetProperty("Minimum").SetValue(source, value); } }
            public int LargeChange { get { return source.LargeChange; } set { GetProperty("LargeChange").SetValue(source, value); } }
            public int SmallChange { get { return source.SmallChange; } set { GetProperty("SmallChange").SetValue(source, value); } }
            public Color FillColor { get { return source.FillColor; } set { GetProperty("FillColor").SetValue(source, value); } }
            public Color ThumbColor { get { return source.ThumbColor; } set { GetProperty("ThumbColor").SetValue(source, value); } }
            /// <summary>
            /// Because Style is an enum, the panel offers its TrackBarStyle values as a drop-down
            /// choice.
            /// </summary>
            public TrackBarStyle Style { get { return source.Style; } set { GetProperty("Style").SetValue(source, value); } }

            /// <summary>
            /// Member names here must match this list's property names. Items appear in this order
            /// under their Design or Behaviour headings.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection
                {
                    new DesignerActionPropertyItem("FillColor", "FillColor", "Design", "The BackColor that will fill the control."),
                    new DesignerActionPropertyItem("ThumbColor", "ThumbColor", "Design", "The trackbar's thumb color."),
                    new DesignerActionPropertyItem("Style", "Style", "Design", "Gets or Sets the style of the trackbar."),
                    new DesignerActionPropertyItem("IndicateFocus", "IndicateFocus", "Behaviour", "If true, the focus feedback will be enabled, otherwise false.")
                };
            }
        }
    }
}
