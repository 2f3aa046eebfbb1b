/*
 * Tracks focus across a set of Windows Forms controls and exposes it as one IsFocused flag with
 * GotFocus and LostFocus events. Each registered control is wrapped in a nested handler that hooks
 * that control's own focus events. When any control gains focus, the group flag is set at once.
 * When a control loses focus, a short background check runs, and it clears the flag on the
 * control's UI thread only if no wrapped control still has focus.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Guna.UI2.WinForms
{
    [System.ComponentModel.ToolboxItem(false)]
    public class Guna2ControlFocusHandler : System.ComponentModel.Component
    {
        System.ComponentModel.IContainer components = null;

        public Guna2ControlFocusHandler()
        {
            InitializeComponent(); // NU ȘTERGE !
        }

        public Guna2ControlFocusHandler(System.ComponentModel.IContainer container)
        {
            // Adding this component to the container means it is disposed when the container is
            // disposed.
            container.Add(this);
            InitializeComponent(); // NU ȘTERGE !
        }

        // NU ȘTERGE !
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear unhooks every control's focus handlers, so those controls stop calling
                // back into a disposed component.
                Clear();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NU ȘTERGE !
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        // evenimentele necesare acestui control
        public event System.EventHandler LostFocus;
        public event System.EventHandler GotFocus;

        //private variable
        private bool _isFocused = false;

        // proprietatea pentru a verifica dacă controlul are focusul
        public bool IsFocused {
            get { return _isFocused; }
            set
            {
                // Events fire only on a real change, so focus reports from several controls raise
                // GotFocus just once.
                if (_isFocused != value)
                {
                    _isFocused = value;
                    if (value)
                    {
                        GotFocus?.Invoke(this, System.EventArgs.Empty);
                    }
                    else
                    {
                        LostFocus?.Invoke(this, System.EventArgs.Empty);
                    }
                }
            }
        }

        class GunaControlFocusHandler
        {
            Guna2ControlFocusHandler self;
            bool IsFocused;
            Control _control = null;
            public Control control {
                get { return _control; }
                set
                {
                    // The old control is unhooked before the new one is hooked, so reassigning
                    // never leaves stale or duplicate handlers. Assigning null only detaches.
                    if (_control != null)
                    {
                        _control.GotFocus -= focus;
                        _control.LostFocus -= losefocus;
                    }

                    _control = value;

                    if (_control != null)
                    {
                        _control.GotFocus += focus;
                        _control.LostFocus += losefocus;
                    }
                }
            }

            void focus(object sender, System.EventArgs e)
            {
                IsFocusedControl = true;
            }

            void losefocus(object sender, System.EventArgs e)
            {
                IsFocusedControl = false;
            }

            delegate void focusCountDelegate(int count, int countOUT);

            /// <summary>
            /// Runs on the UI thread through Invoke. For example, with three items and none
            /// focused, count and countOUT are both 3, so LostFocus is raised. If the second item
            /// is focused, countOUT is 1 and nothing changes.
            /// </summary>
            void updateParentFocus(int count, int countOUT) {

                if (count == countOUT)
                {
                    self.IsFocused = false;
                }

            }

            void checkFocus(List<GunaControlFocusHandler> items)
            {
                // The pause lets focus settle. When focus moves between two group controls, the
                // second one's GotFocus sets its flag first, so the scan finds it and the group
                // stays focused.
                Thread.Sleep(10);
                int count = items.Count;
                int countOUT = 0;
                foreach (GunaControlFocusHandler item in items)
                {
                    if (item.IsFocused)
                    {
                        break;
                    }
                    countOUT++;
                }
                try
                {
                    if (control != null)
                    {
                        // Invoke hands the result to the control's thread, so the events are
                        // raised there. Any exception from the call is ignored and the group flag
                        // stays as it was.
                        control.Invoke(new focusCountDelegate(updateParentFocus), count, countOUT);
                    }
                }
                catch 
                {}




            }

            public Guna2ControlFocusHandler Parent
            {
                get { return self; }
                set { self = value; }
            }

            public bool IsFocusedControl
            {
                get { return IsFocused; }
                set
                {
                    IsFocused = value;
                    if (!value)
                    {
                        // The scan runs over a copy taken here on the UI thread, so adding or
                        // removing controls meanwhile cannot break it.
                        List<GunaControlFocusHandler> items = new List<GunaControlFocusHandler>(self.controls);
                        new Thread(() => checkFocus(items)).Start();
                    }
                    else
                    {
                        self.IsFocused = value;
                    }

                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int Count { get { return controls.Count; } }

        public void Add(Control control)
        {
            // A control that is already registered is ignored, so it is never hooked twice.
            foreach (GunaControlFocusHandler item in controls)
            {
                if (item.control == control) { return; }
            }

            // Parent must be set before IsFocusedControl, because that setter reads it. The new
            // item starts with its control's own focus state.
            controls.Add(new GunaControlFocusHandler()
            {
                Parent = this,
                control = control,
                IsFocusedControl = control.Focused
            });
        }

        public void Remove(Control control)
        {
            foreach (GunaControlFocusHandler item in controls)
            {
                if (item.control == control)
                {
                    // Detaching first removes the handlers. Returning right after Remove stops the
                    // foreach from continuing over the changed list.
                    item.control = null;
                    controls.Remove(item);
                    return;
                }
            }
        }

        List<GunaControlFocusHandler> controls = new List<GunaControlFocusHandler>();

        public void Clear()
        {
            foreach (GunaControlFocusHandler item in controls)
            {
                item.control = null;
            }

            controls.Clear();
        }
    }
}
