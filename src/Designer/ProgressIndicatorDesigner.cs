/*
 * Supplies the smart-tag panel that the Windows Forms designer shows for a Guna2ProgressIndicator.
 * The designer builds one action list and keeps it for later requests. That list exposes three
 * wrapper properties and describes them as panel items. Reads go straight to the control, while
 * writes pass through its property descriptors so the designer's change tracking sees them. Item
 * names must match the wrapper property names, because the panel binds to them by name.
 */
using Guna.UI2.WinForms;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Guna.UI2.Designer
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ProgressIndicatorDesigner : ControlDesigner
    {
        private DesignerActionListCollection _actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // Built only on first request and cached, so every later opening of the panel
                // reuses the same list.
                if (_actionLists == null)
                {
                    _actionLists = new DesignerActionListCollection();
                    _actionLists.Add(new ProgressIndicatorActionList(Component));
                }
                return _actionLists;
            }
        }

        public class ProgressIndicatorActionList : DesignerActionList
        {
            private Guna2ProgressIndicator _progressIndicator;
            private DesignerActionUIService
            _designerActionUIService;

            public ProgressIndicatorActionList(IComponent component) : base(component)
            {
                _progressIndicator = component as Guna2ProgressIndicator;
                _designerActionUIService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }

            /// <summary>
            /// Looks up the control's property by name and throws ArgumentException when none
            /// matches, so a misspelled name fails at once instead of quietly dropping the change.
            /// </summary>
            private PropertyDescriptor GetPropertyByName(string propName)
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(_progressIndicator)[propName];
                if (prop == null)
                    throw new ArgumentException("Matching property not found!", propName);
                return prop;
            }

            public Color ProgressColor
            {
                get => _progressIndicator.ProgressColor;
                // Setting through the descriptor rather than on the control raises
                // component-change notifications, letting the designer mark the form modified,
                // offer undo and write the value into generated code.
                set => GetPropertyByName("ProgressColor").SetValue(_progressIndicator, value);
            }

            public bool AutoStart
            {
                get => _progressIndicator.AutoStart;
                set => GetPropertyByName("AutoStart").SetValue(_progressIndicator, value);
            }

            public bool UseTransparentBackground
            {
                get => _progressIndicator.UseTransparentBackground;
                set => GetPropertyByName("UseTransparentBackground").SetValue(_progressIndicator, value);
            }

            /// <summary>
            /// Each item's first argument must equal a public property on this list; the third
            /// argument groups items under that category heading.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                return new DesignerActionItemCollection()
                {
                    new DesignerActionPropertyItem("ProgressColor",
                        "ProgressColor", "Design", "Gets or sets the base color for the circles."),

                    new DesignerActionPropertyItem("AutoStart",
                        "AutoStart", "Behaviour", "Gets or sets a value indicating if the animation should start automatically."),

                    new DesignerActionPropertyItem("UseTransparentBackground",
                        "UseTransparentBackground", "Behaviour", "If true, the background will allow a transparent color."),
                };
            }
        }
    }
}
