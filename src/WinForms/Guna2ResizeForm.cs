/*
 * Points one FormResizeHandler, created enabled and kept for the component's whole lifetime, at
 * whichever form TargetForm names. Changing the target first calls Install on the old form with
 * null as its second argument, then calls Install with the new form passed twice, and neither call
 * happens in the designer. SetResizeForm and the form-taking constructor both go through the
 * TargetForm setter.
 */
namespace Guna.UI2.WinForms
{
    using System.ComponentModel;
    using System.Windows.Forms;

    [ToolboxItem(true)]
    [Description("A resize form control")]
    public class Guna2ResizeForm : System.ComponentModel.Component
    {
        private System.Windows.Forms.Form targetForm;
        private System.ComponentModel.IContainer components;
        private FormResizeHandler resizeHandler = new FormResizeHandler() { Enabled = true };

        public Guna2ResizeForm()
        {
            ComponentLicense.Validator.Check();
            InitializeComponent();
        }

        public Guna2ResizeForm(System.Windows.Forms.Form a)
        {
            ComponentLicense.Validator.Check();
            InitializeComponent();
            SetResizeForm(a);
        }

        public Guna2ResizeForm(System.ComponentModel.IContainer a)
        {
            ComponentLicense.Validator.Check();
            // Joining the container means that disposing the container also disposes this
            // component and its handler.
            a.Add(this);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container() ;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                try
                {
                    // An exception from the handler is swallowed so the components container is
                    // still disposed.
                    resizeHandler.Dispose();    
                } catch
                {
                }
                
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [Browsable(true)]
        [DefaultValue(typeof(System.Windows.Forms.Form), "")]
        [Description("The target form to apply resizing a borderless form.")]
        public System.Windows.Forms.Form TargetForm
        {
            get
            {
                return targetForm;
            }
            set
            {
                // Reassigning the same form skips both Install calls.
                if (targetForm != value)
                {
                  // The old form is detached before the field changes, because the null-argument
                  // call needs the old reference.
                  if (targetForm != null && !DesignMode)
                  {
                    resizeHandler.Install(targetForm, null);
                  }

                  targetForm = value;

                  if (targetForm != null && !DesignMode)
                  {
                    resizeHandler.Install(targetForm, targetForm);
                  }
                }
            }
        }

        public void SetResizeForm(System.Windows.Forms.Form form)
        {
            TargetForm = form;
        }
    }
}
