/*
 * Supplies the design-time smart-tag panel for a Guna2CircleButton. The designer builds one action
 * list around the component being edited and caches it. That list exposes eleven properties. Each
 * getter reads the control directly. Each setter goes through the control's TypeDescriptor
 * property descriptor, so the edit passes through the component's property system instead of a
 * plain assignment. GetSortedActionItems binds each panel entry by name to one of these properties
 * and groups the entries under three categories.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using Guna.UI2.WinForms.Enums;

namespace Guna.UI2.Designer
{
    /// <summary>
    /// Under code access security, callers up the stack must hold full trust before this designer
    /// can be used.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class CircleButtonDesigner : ControlDesigner
    {
		/// <summary>
		/// Stays null until ActionLists is first read, then holds the same collection for the
		/// designer's lifetime.
		/// </summary>
		private DesignerActionListCollection designerActions;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Builds the collection only once, so repeated reads of ActionLists return the
				// same single action list.
				if (designerActions == null)
				{
					designerActions = new DesignerActionListCollection();
					designerActions.Add(new CircleButtonActionList(Component));
				}

				return this.designerActions;

			}
		}

		public class CircleButtonActionList : DesignerActionList
		{
			private readonly Guna2CircleButton control;
			private readonly DesignerActionUIService designerActionUISvc;

			public CircleButtonActionList(IComponent component) : base(component)
			{
				// Casts once so the accessors can use typed members; a component of another type
				// leaves control null.
				control = component as Guna2CircleButton;
				designerActionUISvc = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
			}
			/// <summary>
			/// Every setter below goes through this lookup, so a misspelt name fails loudly instead
			/// of silently doing nothing. The missing name becomes the exception's ParamName.
			/// </summary>
			private PropertyDescriptor GetPropertyByName(string propName)
			{
				var prop = TypeDescriptor.GetProperties(control)[propName];
                if (prop == null) 
					throw new ArgumentException("Matching property not found!", propName);
                return prop;
			}

			public Font Font
			{
				get { return control.Font; }
				// Assigning through the descriptor rather than writing control.Font lets the
				// designer see the change as a property edit; every setter below follows this
				// pattern.
				set { GetPropertyByName("Font").SetValue(control, value); }
			}

			public string Text
			{
				get { return control.Text; }
				set { GetPropertyByName("Text").SetValue(control, value); }
			}

			public int BorderThickness
			{
				get { return control.BorderThickness; }
				set { GetPropertyByName("BorderThickness").SetValue(control, value); }
			}

			public DashStyle BorderStyle
			{
				get { return control.BorderStyle; }
				set { GetPropertyByName("BorderStyle").SetValue(control, value); }
			}

			public Color ForeColor
			{
				get { return control.ForeColor; }
				set { GetPropertyByName("ForeColor").SetValue(control, value); }
			}

			public Color FillColor
			{
				get { return control.FillColor; }
				set { GetPropertyByName("FillColor").SetValue(control, value); }
			}

			public Color BorderColor
			{
				get { return control.BorderColor; }
				set { GetPropertyByName("BorderColor").SetValue(control, value); }
			}

			public ButtonMode ButtonMode
			{
				get { return control.ButtonMode; }
				set { GetPropertyByName("ButtonMode").SetValue(control, value); }
			}

			public bool Animated
			{
				get { return control.Animated; }
				set { GetPropertyByName("Animated").SetValue(control, value); }
			}

			public bool UseTransparentBackground
			{
				get { return control.UseTransparentBackground; }
				set { GetPropertyByName("UseTransparentBackground").SetValue(control, value); }
			}

			public bool IndicateFocus
			{
				get { return control.IndicateFocus; }
				set { GetPropertyByName("IndicateFocus").SetValue(control, value); }
			}

			/// <summary>
			/// Each entry's first argument must equal a public property name on this action list,
			/// because the panel binds to that property by name. The second argument is the label,
			/// the third the category, the fourth the tooltip. Entries are listed in the order they
			/// appear here.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var actionItems = new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("Font", "Font", "Common Tasks", "The font used to display text in the control."),
					new DesignerActionPropertyItem("Text", "Text", "Common Tasks", "The control's text."),
					new DesignerActionPropertyItem("BorderThickness", "BorderThickness", "Appearance", "The border thickness. The higher the value, the thicker the border."),
					new DesignerActionPropertyItem("BorderStyle", "BorderStyle", "Appearance", "The css-like style of the border. You can customize the border to meet your design needs."),
					new DesignerActionPropertyItem("BorderColor", "BorderColor", "Appearance", "The control's border color."),
					new DesignerActionPropertyItem("ForeColor", "ForeColor", "Appearance", "The foreground color of this control, which is used to display text."),
					new DesignerActionPropertyItem("FillColor", "FillColor", "Appearance", "The BackColor that will fill the control."),
					new DesignerActionPropertyItem("Animated", "Animated", "Behaviour", "If true, the control will be animated while interacting with the mouse."),
					new DesignerActionPropertyItem("IndicateFocus", "IndicateFocus", "Behaviour", "The focus indicator."),
					new DesignerActionPropertyItem("UseTransparentBackground", "UseTransparentBackground", "Behaviour", "If true, the background will allow a transparent color."),
					new DesignerActionPropertyItem("ButtonMode", "ButtonMode", "Behaviour", "The type of Button. The control can act as a toggle button, radio button, or general button.")
				};

				// A fresh collection is built on every call, so the panel always reflects this
				// list.
				return actionItems;
			}
		}
	}
}
