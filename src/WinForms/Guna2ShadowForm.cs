/*
 * Puts a shadow around a target form by building a ShadowForm from the form, the radius and the
 * colour, but never right away. SetShadowForm and the TargetForm setter only start a Windows Forms
 * timer, and its first tick stops the timer and creates the shadow on the UI thread from whatever
 * those three fields hold at that moment. BorderRadius and ShadowColor are kept locally and pushed
 * to the live shadow when one exists. The Load event keeps its subscribers in loadHandler and is
 * raised through OnLoad when the target form loads.
 */
namespace Guna.UI2.WinForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [ToolboxItem(true)]
    [Description("A ShadowForm Component")]
    public class Guna2ShadowForm : Component
    {
        /// <summary>
        /// Stays null until the first timer tick after a target is assigned, so its uses check for
        /// null.
        /// </summary>
        private Guna.UI2.WinForms.Suite.ShadowForm shadowForm;
        private System.Windows.Forms.Form targetForm;
        /// <summary>
        /// Owned by the components container, so disposing components also disposes the timer.
        /// </summary>
        private System.Windows.Forms.Timer startTimer;
        private System.ComponentModel.IContainer components;
        private System.EventHandler loadHandler;
        private Guna2Panel UnusedPanel = new Guna2Panel();
        /// <summary>
        /// Both defaults match the DefaultValue attributes below; they are read when the shadow is
        /// built, and the setters forward later changes.
        /// </summary>
        private int borderRadius = 12;
        private System.Drawing.Color shadowColor = System.Drawing.Color.Black;

        public Guna2ShadowForm()
        {
            ComponentLicense.Validator.Check();
            InitializeComponent();
        }

        public Guna2ShadowForm(System.Windows.Forms.Form a)
        {
            ComponentLicense.Validator.Check();
            InitializeComponent();
            SetShadowForm(a);
        }

        public Guna2ShadowForm(System.ComponentModel.IContainer a)
        {
            ComponentLicense.Validator.Check();
            a.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // A failing shadow disposal is ignored so the container, and the timer it
                    // owns, still get disposed.
                    shadowForm?.Dispose();
                } catch
                {
                }
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            startTimer = new System.Windows.Forms.Timer(components );
            startTimer.Tick += StartTimer_Tick;
        }

        private void HandleLoad(object sender, EventArgs e)
        {
            OnLoad(EventArgs.Empty);
        }

        private void StartTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each Start produce a single shadow; a running timer would build
            // a new one on every tick.
            startTimer.Stop();
            shadowForm = new Guna.UI2.WinForms.Suite.ShadowForm(targetForm, borderRadius, shadowColor);
        }

        public event EventHandler Load
        {
            add
            {
                EventHandler eventHandler = loadHandler;

                while (true)
                {
                    EventHandler tmpHandler = eventHandler;
                    // Compare-and-swap loop: if another thread replaced loadHandler after it was
                    // read, the exchange fails and the combine is retried, so no subscription is
                    // lost.
                    EventHandler newHandler = (EventHandler)Delegate.Combine(tmpHandler, value);

                    eventHandler = System.Threading.Interlocked.CompareExchange(ref loadHandler, newHandler, tmpHandler);
                    if (eventHandler == tmpHandler)
                        break;
                }
            }

            remove
            {
                EventHandler eventHandler = loadHandler;

                while (true)
                {
                    EventHandler tmpHandler = eventHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(tmpHandler, value);

                    eventHandler = System.Threading.Interlocked.CompareExchange(ref loadHandler, newHandler, tmpHandler);
                    if (eventHandler == tmpHandler)
                        break;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnLoad(EventArgs e)
        {
            if (loadHandler != null)
            {
                loadHandler(this, EventArgs.Empty);
            }
        }

        [Browsable(true)]
        [DefaultValue(12)]
        [Description("The curve angle of the shadow on all angles")]
        public int BorderRadius
        {
            get
            {
                return borderRadius;
            }
            set
            {
                borderRadius = value;
                
                // The value is stored before forwarding, so a shadow built later uses it even if
                // updating the live one throws.
                try
                {
                    if (shadowForm != null)
                    {
                        shadowForm.BorderRadius = value;
                    }
                } catch
                {
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        [Description("Gets or sets the shadow color")]
        public System.Drawing.Color ShadowColor
        {
            get
            {
                return shadowColor;
            }
            set
            {
                shadowColor = value;
                
                try
                {
                    if (shadowForm != null)
                    {
                        shadowForm.ShadowColor = value;
                    }
                } catch
                {
                }
            }
        }

        public void SetShadowForm(System.Windows.Forms.Form form)
        {
            // Unlike the TargetForm setter, this runs even when the same form is passed again:
            // calling it twice with form f disposes the existing shadow and restarts the timer, so
            // the next tick builds a fresh one.
            if (targetForm != null && !DesignMode)
            {
                targetForm.Load -= HandleLoad;
                if (shadowForm != null)
                {
                    shadowForm.Dispose();
                }
            }

            // A tick still pending for the old target would build a shadow for a cleared one.
            startTimer.Stop();
            targetForm = form;

            if (targetForm != null && !DesignMode)
            {
                targetForm.Load += HandleLoad;
                startTimer.Start();
            }
        }

        [Browsable(true)]
        [DefaultValue(typeof(System.Windows.Forms.Form), "")]
        [Description("The target form to apply the shadow")]
        public System.Windows.Forms.Form TargetForm
        {
            get
            {
                return targetForm;
            }
            set
            {
                // Assigning the current form again does nothing. Any other value stops a pending
                // tick; a new non-null target then disposes the current shadow and restarts the
                // timer, while clearing the target or changing it in the designer only disposes
                // the current shadow.
                if (value != targetForm)
                {
                    if (targetForm != null)
                    {
                        targetForm.Load -= HandleLoad;
                    }
                    startTimer.Stop();
                    targetForm = value;

                    if ((targetForm != null) && !DesignMode)
                    {
                        targetForm.Load += HandleLoad;
                        shadowForm?.Dispose();
                        startTimer.Start();
                    }
                    else if (shadowForm != null)
                    {
                        shadowForm.Dispose();
                    }
                }
            }
        }
    }
}
