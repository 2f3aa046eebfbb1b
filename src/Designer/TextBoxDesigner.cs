/*
 * Adds a smart-tag panel to a Guna2TextBox in the form designer. TextBoxDesigner builds a single
 * TextBoxActionList the first time the panel asks for one. That list exposes a set of pass-through
 * properties. Each getter reads the control directly. Each setter looks up the control's matching
 * PropertyDescriptor by name and writes through it. GetSortedActionItems tells the panel which of
 * those properties to show and under which category heading.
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

    /// <summary>
    /// The FullTrust demand requires any caller that reaches this designer under .NET Framework
    /// code access security to hold full trust.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class TextBoxDesigner : ControlDesigner
    {
        /// <summary>
        /// Stays null until ActionLists is first read and is then reused for the life of this
        /// designer.
        /// </summary>
        private DesignerActionListCollection actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The list is created lazily and only once, so every later read by the panel gets
                // the same TextBoxActionList instance rather than a fresh one.
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    actionLists.Add(new TextBoxActionList(this.Component));
                }
                return actionLists;
            }
        }

        // DesignTime Class
        public class TextBoxActionList : DesignerActionList
        {
            /// <summary>
            /// Holds the control being edited. It is null if the component is not a Guna2TextBox,
            /// and in that case every getter below throws NullReferenceException.
            /// </summary>
            private Guna2TextBox source;
            private DesignerActionUIService service;

            public TextBoxActionList(IComponent component) : base(component)
            {
                this.source = component as Guna2TextBox;
                this.service = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }

            /// <summary>
            /// Looks the name up through TypeDescriptor, so it sees the control's properties as the
            /// designer sees them, not by raw reflection. A misspelled name throws
            /// ArgumentException only when that setter runs, not when the panel opens.
            /// </summary>
            private PropertyDescriptor GetProperty(string propertyName)
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(source)[propertyName];
                if (property == null) throw new ArgumentException("Matching property not found!", propertyName);
                return property;
            }

            /// <summary>
            /// Each setter writes through PropertyDescriptor.SetValue rather than assigning to
            /// source. A direct assignment would skip the component-change notifications the
            /// designer host relies on.
            /// </summary>
            public Font Font { get { return source.Font; } set { GetProperty("Font").SetValue(source, value); } }
            /// <summary>
            /// Swaps the panel's single-line text box for a drop-down multiline editor, so text
            /// containing line breaks can be typed.
            /// </summary>
            [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
            public string Text { get { return source.Text; } set { GetProperty("Text").SetValue(source, value); } }
            public int BorderRadius { get { return source.BorderRadius; } set { GetProperty("BorderRadius").SetValue(source, value); } }
            public int BorderThickness { get { return source.BorderThickness; } set { GetProperty("BorderThickness").SetValue(source, value); } }
            public DashStyle BorderStyle { get { return source.BorderStyle; } set { GetProperty("BorderStyle").SetValue(source, value); } }
            public Color ForeColor { get { return source.ForeColor; } set { GetProperty("ForeColor").SetValue(source, value); } }
            public Color FillColor { get { return source.FillColor; } set { GetProperty("FillColor").SetValue(source, value); } }
            public Color BorderColor { get { return source.BorderColor; } set { GetProperty("BorderColor").SetValue(source, value); } }
            public bool AutoRoundedCorners { get { return source.AutoRoundedCorners; } set { GetProperty("AutoRoundedCorners").SetValue(source, value); } }
            public bool Animated { get { return source.Animated; } set { GetProperty("Animated").SetValue(source, value); } }
            /// <summary>
            /// Uses the same multiline editor as Text, so placeholder text can also span several
            /// lines.
            /// </summary>
            [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
            public string PlaceholderText { get { return source.PlaceholderText; } set { GetProperty("PlaceholderText").SetValue(source, value); } }
            public Color PlaceholderForeColor { get { return source.PlaceholderForeColor; } set { GetProperty("PlaceholderForeColor").SetValue(source, value); } }

            /// <summary>
            /// Each item's first argument must match a public property of this action list exactly,
            /// because the panel binds to it by name. The third argument is the heading the item is
            /// grouped under. Items keep this order within each heading: for example, Font, Text
            /// and PlaceholderText appear together under Common Tasks, ahead of the Appearance
            /// group.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection
                {
                    new DesignerActionPropertyItem("Font", "Font", "Common Tasks", "The font used to display text in the control."),
                    new DesignerActionPropertyItem("Text", "Text", "Common Tasks", "The control's text."),
                    new DesignerActionPropertyItem("PlaceholderText", "PlaceholderText", "Common Tasks", "The control's placeholder text."),
                    new DesignerActionPropertyItem("BorderRadius", "BorderRadius", "Appearance", "The curve angle of the control on all angles."),
                    new DesignerActionPropertyItem("BorderThickness", "BorderThickness", "Appearance", "The border thickness. The higher the value, the thicker the border."),
                    new DesignerActionPropertyItem("BorderStyle", "BorderStyle", "Appearance", "The css-like style of the border. You can customize the border to meet your design needs."),
                    new DesignerActionPropertyItem("BorderColor", "BorderColor", "Appearance", "The control's border color."),
                    new DesignerActionPropertyItem("ForeColor", "ForeColor", "Appearance", "The foreground color of this control, which is used to display text."),
                    new DesignerActionPropertyItem("FillColor", "FillColor", "Appearance", "The BackColor that will fill the control."),
                    new DesignerActionPropertyItem("PlaceholderForeColor", "PlaceholderForeColor", "Appearance", "The control's placeholder text ForeColor."),
                    new DesignerActionPropertyItem("Animated", "Animated", "Behaviour", "If true, the control will be animated while interacting with the mouse."),
                    new DesignerActionPropertyItem("AutoRoundedCorners", "AutoRoundedCorners", "Behaviour", "If true, the border on the control is rounded off automatically.")
                };
            }
        }
    }
}
