/*
 * Supplies the smart-tag panel for a Guna2DateTimePicker on the design surface. The designer
 * builds one action list the first time it is asked and keeps it. That list exposes wrapper
 * properties that read straight from the control but write through the control's property
 * descriptors, so the design host records each edit. GetSortedActionItems decides which wrappers
 * appear on the panel, in what order and under which category header. Every wrapper goes through
 * the cast control reference, so the component must be a Guna2DateTimePicker.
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
    public class DateTimePickerDesigner : ControlDesigner
    {
        /// <summary>
        /// Null until ActionLists is first read; from then on the same collection, holding its
        /// single list, is returned on every call.
        /// </summary>
        private DesignerActionListCollection actionLists;

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                if (actionLists == null)
                {
                    actionLists = new DesignerActionListCollection();
                    // Component is the control this designer is attached to, so the panel always
                    // edits that one control.
                    actionLists.Add(new DateTimePickerActionList(Component));
                }
                return actionLists;
            }
        }

        #region ActionsListClass

        /// <summary>
        /// Backs the smart-tag panel: the design environment reads and writes the public properties
        /// below by the member names given in GetSortedActionItems.
        /// </summary>
        public class DateTimePickerActionList : DesignerActionList
        {
            /// <summary>
            /// The edited control, from the constructor's cast; every getter dereferences it and
            /// every setter passes it to SetValue.
            /// </summary>
            private Guna2DateTimePicker _dateTimePicker;
            private DesignerActionUIService designerActionUISvc = null;
            public DateTimePickerActionList(IComponent component) : base(component)
            {
                // 'as' yields null instead of throwing when the component is some other type.
                _dateTimePicker = component as Guna2DateTimePicker;
                designerActionUISvc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }
            #region Getter Setter


            #region Font
            /// <summary>
            /// Getters return the control's live value. Setters go through the property descriptor
            /// instead of assigning _dateTimePicker.Font, so the design host is notified of the change and
            /// the new value is kept in the form's designer code and can be undone. Every wrapper
            /// below follows the same pattern.
            /// </summary>
            public Font Font
            {
                get
                {
                    return _dateTimePicker.Font;
                } //getter .
                set
                {
                    GetPropertyByName("Font").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region Border Radius
            public int BorderRadius
            {
                get
                {
                    return _dateTimePicker.BorderRadius;
                } //getter .
                set
                {
                    GetPropertyByName("BorderRadius").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region Border Thickness
            public int BorderThickness
            {
                get
                {
                    return _dateTimePicker.BorderThickness;
                } //getter .
                set
                {
                    GetPropertyByName("BorderThickness").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region Border Style
            /// <summary>
            /// DashStyle is the System.Drawing.Drawing2D enum; the value is passed to the control
            /// unchanged.
            /// </summary>
            public DashStyle BorderStyle
            {
                get
                {
                    return _dateTimePicker.BorderStyle;
                } //getter .
                set
                {
                    GetPropertyByName("BorderStyle").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region ForeColor
            public Color ForeColor
            {
                get
                {
                    return _dateTimePicker.ForeColor;
                } //getter .
                set
                {
                    GetPropertyByName("ForeColor").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region FillColor
            public Color FillColor
            {
                get
                {
                    return _dateTimePicker.FillColor;
                } //getter .
                set
                {
                    GetPropertyByName("FillColor").SetValue(_dateTimePicker, value);
                } //setter
            }

            #endregion

            #region BorderColor
            public Color BorderColor
            {
                get
                {
                    return _dateTimePicker.BorderColor;
                } //getter .
                set
                {
                    GetPropertyByName("BorderColor").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region Auto Rounded Corners
            public bool AutoRoundedCorners
            {
                get
                {
                    return _dateTimePicker.AutoRoundedCorners;
                } //getter .
                set
                {
                    GetPropertyByName("AutoRoundedCorners").SetValue(_dateTimePicker, value);
                } //setter
            }

            #endregion

            #region Animated
            public bool Animated
            {
                get
                {
                    return _dateTimePicker.Animated;
                } //getter .
                set
                {
                    GetPropertyByName("Animated").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region UseTransparentBackground
            public bool UseTransparentBackground
            {
                get
                {
                    return _dateTimePicker.UseTransparentBackground;
                } //getter .
                set
                {
                    GetPropertyByName("UseTransparentBackground").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion

            #region Indicate Focus
            public bool IndicateFocus
            {
                get
                {
                    return _dateTimePicker.IndicateFocus;
                } //getter .
                set
                {
                    GetPropertyByName("IndicateFocus").SetValue(_dateTimePicker, value);
                } //setter
            }

            #endregion

            #region AutoSize
            public bool AutoSize
            {
                get
                {
                    return _dateTimePicker.AutoSize;
                } //getter .
                set
                {
                    GetPropertyByName("AutoSize").SetValue(_dateTimePicker, value);
                } //setter
            }
            #endregion
            #endregion
            /// <summary>
            /// Looks the name up in the control's TypeDescriptor property collection, whose string
            /// indexer matches case-sensitively and returns null on a miss. A miss becomes an
            /// ArgumentException with the requested name as its parameter name. For example,
            /// "fillcolor" fails while "FillColor" succeeds.
            /// </summary>
            private PropertyDescriptor GetPropertyByName(string propName)
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(_dateTimePicker)[propName];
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
            /// Builds the panel entries in display order. Each item gives the wrapper property
            /// name, the label, the category header and the description text. The first argument
            /// must name a public property of this list, because the panel binds to it by name, so
            /// renaming a wrapper means changing its entry here too. Properties not listed here do
            /// not appear on the panel.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems() //Method to Get all the properties and methods
            {
                return new DesignerActionItemCollection{
                //Property name with details.

                new DesignerActionPropertyItem("Font", "Font", "Common Tasks" , "The font used to display text in the control."),

                new DesignerActionPropertyItem("BorderRadius", "BorderRadius", "Appearance","The control's border color."),
                new DesignerActionPropertyItem("BorderThickness", "BorderThickness", "Appearance","The border thickness. The higher the value, the thicker the border."),
                new DesignerActionPropertyItem("BorderStyle", "BorderStyle", "Appearance","The css-like style of the border. You can customize the border to meet your design needs."),
                new DesignerActionPropertyItem("BorderColor", "BorderColor", "Appearance","The control's border color."),
                new DesignerActionPropertyItem("ForeColor", "ForeColor", "Appearance","The foreground color of this control, which is used to display text."),
                new DesignerActionPropertyItem("FillColor", "FillColor", "Appearance","The BackColor that will fill the control."),

                new DesignerActionPropertyItem("Animated", "Animated", "Behaviour","If true, the control will be animated while interacting with the mouse."),
                new DesignerActionPropertyItem("AutoRoundedCorners","AutoRoundedCorners", "Behaviour","If true, the border on the control is rounded off automatically."),
                new DesignerActionPropertyItem("IndicateFocus","IndicateFocus", "Behaviour","The focus indicator."),
                new DesignerActionPropertyItem("UseTransparentBackground","UseTransparentBackground", "Behaviour", "If true, the background will allow a transparent color.")


                };
            }

            #endregion
        }
        #endregion
    }
}
