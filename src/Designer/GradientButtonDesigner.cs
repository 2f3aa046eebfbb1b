/*
 * Supplies the smart-tag panel for a Guna2GradientButton on the design surface, so font, text,
 * borders, the two fill colours, the gradient mode, animation, focus cue, transparency, sizing and
 * button mode can be set from the designer. The designer lazily creates and caches one action
 * list. The list's wrapper properties read the button directly and write through its property
 * descriptors, so the design host tracks each change. GetSortedActionItems maps those wrappers to
 * panel entries grouped under Common Tasks, Appearance and Behaviour. The panel's AutoSize entry
 * is backed by the control's DefaultAutoSize property rather than AutoSize.
 */
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Guna.UI2.Designer
{
    //designer class
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class GradientButtonDesigner : ControlDesigner
    {
        /// <summary>
        /// Created on the first read of ActionLists and reused afterwards, so the list's
        /// constructor and service lookup run once per designer.
        /// </summary>
        private DesignerActionListCollection actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    // Wraps the designer's Component; every panel edit lands on that control.
                    actionLists.Add(new GradientButtonActionList(Component));
                }
                return actionLists;
            }
        }

        #region ActionsListClass

        /// <summary>
        /// Action list whose public properties are what the smart-tag panel binds to, by the names
        /// listed in GetSortedActionItems.
        /// </summary>
        public class GradientButtonActionList : DesignerActionList
        {
            /// <summary>
            /// Cast result from the constructor; all getters read it and all setters hand it to
            /// PropertyDescriptor.SetValue, so it has to refer to a Guna2GradientButton.
            /// </summary>
            private Guna2GradientButton _button;
            private DesignerActionUIService designerActionUISvc = null;
            public GradientButtonActionList(IComponent component) : base(component)
            {
                // With a component of another type this is null, because 'as' does not throw.
                _button = component as Guna2GradientButton;
                designerActionUISvc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }
            #region Getter Setter

            #region Gradient Mode
            /// <summary>
            /// Reads the current mode from the button. Setting it goes through the descriptor named
            /// GradientMode, so the host records the edit and writes it into the form's designer
            /// code instead of only changing the live control.
            /// </summary>
            public LinearGradientMode GradientMode
            {
                get
                {
                    return _button.GradientMode;
                } //getter .
                set
                {
                    GetPropertyByName("GradientMode").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region Font
            public Font Font
            {
                get
                {
                    return _button.Font;
                } //getter .
                set
                {
                    GetPropertyByName("Font").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region Text
            /// <summary>
            /// The string goes to the control's Text descriptor as given, including an empty
            /// string.
            /// </summary>
            public String Text
            {
                get
                {
                    return _button.Text;
                } //getter .
                set
                {
                    GetPropertyByName("Text").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region Border Radius
            public int BorderRadius
            {
                get
                {
                    return _button.BorderRadius;
                } //getter .
                set
                {
                    GetPropertyByName("BorderRadius").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region Border Thickness
            public int BorderThickness
            {
                get
                {
                    return _button.BorderThickness;
                } //getter .
                set
                {
                    GetPropertyByName("BorderThickness").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region Border Style
            public DashStyle BorderStyle
            {
                get
                {
                    return _button.BorderStyle;
                } //getter .
                set
                {
                    GetPropertyByName("BorderStyle").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region ForeColor
            public Color ForeColor
            {
                get
                {
                    return _button.ForeColor;
                } //getter .
                set
                {
                    GetPropertyByName("ForeColor").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region FillColor
            public Color FillColor
            {
                get
                {
                    return _button.FillColor;
                } //getter .
                set
                {
                    GetPropertyByName("FillColor").SetValue(_button, value);
                } //setter
            }

            #endregion

            #region FillColor2
            /// <summary>
            /// Second fill colour, listed on the panel next to FillColor and GradientMode; it is
            /// written through its own descriptor like the others.
            /// </summary>
            public Color FillColor2
            {
                get
                {
                    return _button.FillColor2;
                } //getter .
                set
                {
                    GetPropertyByName("FillColor2").SetValue(_button, value);
                } //setter
            }

            #endregion

            #region BorderColor
            public Color BorderColor
            {
                get
                {
                    return _button.BorderColor;
                } //getter .
                set
                {
                    GetPropertyByName("BorderColor").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region ButtonMode
            /// <summary>
            /// ButtonMode is the control's enum; its entry description lists toggle, radio and
            /// general button behaviour.
            /// </summary>
            public ButtonMode ButtonMode
            {
                get
                {
                    return _button.ButtonMode;
                } //getter .
                set
                {
                    GetPropertyByName("ButtonMode").SetValue(_button, value);
                } //setter
            }
            #endregion
            #region Auto Rounded Corners
            public bool AutoRoundedCorners
            {
                get
                {
                    return _button.AutoRoundedCorners;
                } //getter .
                set
                {
                    GetPropertyByName("AutoRoundedCorners").SetValue(_button, value);
                } //setter
            }

            #endregion

            #region Animated
            public bool Animated
            {
                get
                {
                    return _button.Animated;
                } //getter .
                set
                {
                    GetPropertyByName("Animated").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region UseTransparentBackground
            public bool UseTransparentBackground
            {
                get
                {
                    return _button.UseTransparentBackground;
                } //getter .
                set
                {
                    GetPropertyByName("UseTransparentBackground").SetValue(_button, value);
                } //setter
            }
            #endregion

            #region Indicate Focus
            public bool IndicateFocus
            {
                get
                {
                    return _button.IndicateFocus;
                } //getter .
                set
                {
                    GetPropertyByName("IndicateFocus").SetValue(_button, value);
                } //setter
            }

            #endregion

            #region AutoSize
            /// <summary>
            /// Exposed to the panel under the name AutoSize, but both directions use the control's
            /// DefaultAutoSize property: the getter reads it and the setter looks up the
            /// "DefaultAutoSize" descriptor. The panel entry must therefore keep the member name
            /// AutoSize, while the descriptor lookup keeps the control's name.
            /// </summary>
            public bool AutoSize
            {
                get
                {
                    return _button.DefaultAutoSize;
                } //getter .
                set
                {
                    // If the control's descriptors have no DefaultAutoSize entry,
                    // GetPropertyByName throws before anything is set.
                    GetPropertyByName("DefaultAutoSize").SetValue(_button, value);
                } //setter
            }
            #endregion
            #endregion
            /// <summary>
            /// Finds a descriptor by exact, case-sensitive name among the button's TypeDescriptor
            /// properties. The collection indexer returns null when nothing matches, and that null
            /// is turned into an ArgumentException naming the missing property, so a mistyped name
            /// fails on the first set instead of silently doing nothing.
            /// </summary>
            private PropertyDescriptor GetPropertyByName(string propName)
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(_button)[propName];
                if (prop == null)
                {
                    throw new ArgumentException("Matching property not found!", propName);
                }
                else
                {
                    return prop;
                }

            }
            #region Action List ( Items )
            /// <summary>
            /// Returns the panel entries in the order shown, each giving the wrapper property name,
            /// label, category and description. Text sits with Font under Common Tasks, the colour,
            /// border and gradient entries sit under Appearance, and the switches and ButtonMode
            /// sit under Behaviour. Each first argument must match a public property on this list,
            /// because the panel resolves it by name.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems() //Method to Get all the properties and methods
            {
                DesignerActionItemCollection col = new DesignerActionItemCollection{
                //Property name with details.

                new DesignerActionPropertyItem("Font", "Font", "Common Tasks" , "The font used to display text in the control."),
                new DesignerActionPropertyItem("Text", "Text", "Common Tasks" , "The control's text."),

                new DesignerActionPropertyItem("BorderRadius", "BorderRadius", "Appearance","The curve angle of the control on all angles."),
                new DesignerActionPropertyItem("BorderThickness", "BorderThickness", "Appearance","The border thickness. The higher the value, the thicker the border."),
                new DesignerActionPropertyItem("BorderStyle", "BorderStyle", "Appearance","The css-like style of the border. You can customize the border to meet your design needs."),
                new DesignerActionPropertyItem("BorderColor", "BorderColor", "Appearance","The control's border color."),
                new DesignerActionPropertyItem("ForeColor", "ForeColor", "Appearance","The foreground color of this control, which is used to display text."),
                new DesignerActionPropertyItem("FillColor", "FillColor", "Appearance","The BackColor that will fill the control."),
                new DesignerActionPropertyItem("FillColor2", "FillColor2", "Appearance",""),
                new DesignerActionPropertyItem("GradientMode", "GradientMode", "Appearance","The gradient mode to be applied."),

                new DesignerActionPropertyItem("Animated", "Animated", "Behaviour","If true, the control will be animated while interacting with the mouse."),
                new DesignerActionPropertyItem("AutoRoundedCorners","AutoRoundedCorners", "Behaviour","If true, the border on the control is rounded off automatically."),
                new DesignerActionPropertyItem("AutoSize","AutoSize", "Behaviour", "Enables automatic resizing based."),
                new DesignerActionPropertyItem("IndicateFocus","IndicateFocus", "Behaviour","The focus indicator."),
                new DesignerActionPropertyItem("UseTransparentBackground","UseTransparentBackground", "Behaviour", "If true, the background will allow a transparent color."),
                new DesignerActionPropertyItem("ButtonMode","ButtonMode", "Behaviour", "The type of Button. The control can act as a toggle button, radio button, or general button.")


                };
                return col;
            }

            #endregion
        }
        #endregion
    }
}
