/*
 * Extends Guna2HScrollBar with a changed window style and a BindingContainer property that picks a
 * binder object by the target control's type. Setting the property disposes any earlier binder,
 * then builds a new one from the target, this scrollbar and true, and that binder links the two
 * from then on. Unsupported targets raise an exception.
 */
using Guna.UI2.WinForms.Enums;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [ToolboxBitmap(typeof(VScrollBar))]
    [Description("A VScrollBar control.")]
    public class Guna2VScrollBar : Guna2HScrollBar
    {
        private IContainer components;
        /// <summary>
        /// The binder created for the current BindingContainer; null when nothing is bound.
        /// </summary>
        private ScrollBarBindingBase _Binder;
        private Control _BindingContainer;

        public Guna2VScrollBar()
        {
            InitializeComponent();
        }

        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {
                CreateParams createParams = base.CreateParams;
                // OR keeps the base class's style flags and adds bit 1.
                createParams.Style |= 1;
                return createParams;
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(Control), "")]
        [Description("Bind scrollbar to selected control, e.g: 'Panel', 'FlowLayoutPanel', 'UserControl', 'ContainerControl' or 'TextBox', 'RichTextBox', 'DataGridView', 'ListBox', 'CheckedListBox' and 'TreeView'.'")]
        public override Control BindingContainer
        {
            get
            {
                return _BindingContainer;
            }

            set
            {
                bool supported = true;

                // The old binder is disposed before the new target is checked, so rebinding or
                // setting null never leaves two binders attached.
                if (_Binder != null)
                {
                    _Binder.Dispose();
                    _Binder = null;
                }

                if (value != null)
                {
                    // Checks run top to bottom and the first matching type wins, so more specific
                    // types must stay above their base types.
                    if (value is Guna2TextBox)
                    {
                        _Binder = new TextBox_Binder((Guna2TextBox)value, this, true);
                    }
                    else if (value is TextBox)
                    {
                        _Binder = new TextBox_Binder((TextBox)value, this, true);
                    }
                    else if (value is RichTextBox)
                    {
                        _Binder = new RichTextBoxScrollBarBinding((RichTextBox)value, this, true);
                    }
                    else if (value is DataGridView)
                    {
                        _Binder = new DataGridView_Binder((DataGridView)value, this, true);
                    }
                    else if (value is CheckedListBox)
                    {
                        _Binder = new CheckedListBox_Binder((CheckedListBox)value, this, true);
                    }
                    else if (value is ListBox)
                    {
                        _Binder = new ListBox_Binder((ListBox)value, this, true);
                    }
                    else if (value is TreeView)
                    {
                        _Binder = new TreeView_Binder((TreeView)value, this, true);
                    }
                    else if (value is ListView)
                    {
                        _Binder = new ListViewScrollHelperCore((ListView)value, this, true);
                    }
                    else if (value is Form)
                    {
                        // A Form would otherwise match the ScrollableControl check below; it is
                        // rejected here instead.
                        supported = false;
                    }
                    else if (value is ScrollableControl)
                    {
                        // Catches Panel, FlowLayoutPanel, UserControl and other scrollable
                        // containers not matched above.
                        _Binder = new ScrollableControl_Binder((ScrollableControl)value, this, true);
                    }
                    else
                    {
                        supported = false;
                    }
                }

                // Thrown before the store below, so an unsupported value is never recorded; a null
                // value skips the checks and clears the binding.
                if (!supported)
                {
                    throw new Exception(Environment.NewLine + Environment.NewLine + "Guna2VScrollBar: Bind scrollbar to selected control, e.g: 'Panel', 'FlowLayoutPanel', 'UserControl', 'ContainerControl' or 'TextBox', 'RichTextBox', 'DataGridView', 'ListBox', 'CheckedListBox' and 'TreeView'.'");
                }

                _BindingContainer = value;
            }
        }
        /// <summary>
        /// Designer-generated setup: points PressedState at this control, clears HoverState's
        /// parent and selects the default thumb style, inside a suspended layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // Guna2VScrollBar
            this.HoverState.Parent = null;
            this.Name = "Guna2VScrollBar";
            this.PressedState.Parent = this;
            this.ThumbStyle = Enums.ThumbStyle.Default;
            this.ResumeLayout(false);

        }
    }
}
