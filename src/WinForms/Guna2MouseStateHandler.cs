/*
 * Combines the mouse states of a set of controls into one state for the group, and raises
 * HoverState, PressedState or IdleState when that combined state changes. Each added control gets
 * a private ControlEvents wrapper that hooks its MouseDown, MouseEnter, MouseLeave and MouseUp
 * events and keeps that control's own state. Hover and press are passed straight to the handler's
 * State setter. A leave instead starts a short background wait, counts how many wrappers are OUT,
 * and hands the counts back to the control's UI thread, where the group goes idle only if every
 * wrapper is OUT.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Guna.UI2.WinForms.Enums;

namespace Guna.UI2.WinForms
{
    public class Guna2MouseStateHandler : Component
    {
        private IContainer components;

        /// <summary>
        /// Holds one wrapper per distinct control, because Add skips any control already present.
        /// </summary>
        private List<ControlEvents> controlEvents = new List<ControlEvents>();

        /// <summary>
        /// The combined state starts as OUT, so the first entry into any control raises HoverState.
        /// </summary>
        private MouseState state = MouseState.OUT;

        public Guna2MouseStateHandler()
        {
            InitializeComponent();
        }

        public Guna2MouseStateHandler(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // Clear unhooks the mouse handlers from every watched control, so no control keeps
                // calling into a disposed handler.
                Clear();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        public event EventHandler HoverState;

        public event EventHandler PressedState;

        public event EventHandler IdleState;

        private MouseState State
        {
            get
            {
                return state;
            }
            set
            {
                // Assigning the current value returns early, so events fire only on a real change;
                // entering a second control while already HOVER raises nothing.
                if (state == value)
                {
                    return;
                }
                state = value;
                switch (value)
                {
                    case MouseState.HOVER:
                        if (HoverState != null)
                        {
                            HoverState(this, EventArgs.Empty);
                        }
                        break;
                    case MouseState.DOWN:
                        if (PressedState != null)
                        {
                            PressedState(this, EventArgs.Empty);
                        }
                        break;
                    case MouseState.OUT:
                        if (IdleState != null)
                        {
                            IdleState(this, EventArgs.Empty);
                        }
                        break;
                }
            }
        }

        [Browsable(false)]
        public int Count
        {
            get
            {
                return controlEvents.Count;
            }
        }

        /// <summary>
        /// Controls are compared by reference, and adding the same control twice does nothing.
        /// </summary>
        public void Add(Control control)
        {
            using (List<ControlEvents>.Enumerator enumerator = controlEvents.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Control == control)
                    {
                        return;
                    }
                }
            }
            // Parent and Control are set before State, because the State setter uses both. Copying
            // the combined state means a HOVER or DOWN copy changes nothing, while an OUT copy
            // starts the same delayed check that a mouse leave does.
            controlEvents.Add(new ControlEvents
            {
                Parent = this,
                Control = control,
                State = state
            });
        }

        /// <summary>
        /// Only the first matching wrapper is removed, and an unknown control leaves the list
        /// unchanged.
        /// </summary>
        public void Remove(Control control)
        {
            ControlEvents item = null;
            using (List<ControlEvents>.Enumerator enumerator = this.controlEvents.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    item = enumerator.Current;
                    if (item.Control == control)
                    {
                        // Setting Control to null unhooks the mouse events before the wrapper is
                        // dropped.
                        item.Control = null;
                        this.controlEvents.Remove(item);
                        // Returning right after the removal keeps the enumerator from advancing
                        // over a list it has just changed.
                        return;
                    }
                }
            }
        }

        public void Clear()
        {
            using (List<ControlEvents>.Enumerator enumerator = controlEvents.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Control = null;
                }
            }
            controlEvents.Clear();
        }

        /// <summary>
        /// Tracks one control's mouse state and reports it to the parent handler through its State
        /// setter.
        /// </summary>
        private class ControlEvents
        {
            private bool isDown;

            private Guna2MouseStateHandler parent;

            private Control control;

            private MouseState state = MouseState.OUT;

            /// <summary>
            /// Matches UpdateParentState, so it can be passed to Control.Invoke together with its
            /// two arguments.
            /// </summary>
            private delegate void StateCountHandler(int count, int countOUT);

            public Guna2MouseStateHandler Parent
            {
                get
                {
                    return parent;
                }
                set
                {
                    parent = value;
                }
            }

            public MouseState State
            {
                get
                {
                    return state;
                }
                set
                {
                    state = value;
                    if (value == MouseState.OUT)
                    {
                        // The count runs over a copy taken here on the UI thread, so adding or
                        // removing controls meanwhile cannot break it.
                        List<ControlEvents> items = new List<ControlEvents>(Parent.controlEvents);
                        new Thread((ThreadStart)delegate
                        {
                            // The pause gives a MouseEnter on a neighbouring control time to mark
                            // its wrapper HOVER before the count runs, so moving between controls
                            // raises no idle event.
                            Thread.Sleep(10);
                            // For example, with three wrappers of which two are OUT, count is 3
                            // and countOUT is 2, and the group stays as it is.
                            int count = items.Count;
                            int countOUT = 0;
                            using (List<ControlEvents>.Enumerator enumerator = items.GetEnumerator())
                            {
                                while (enumerator.MoveNext())
                                {
                                    if (enumerator.Current.State == MouseState.OUT)
                                    {
                                        countOUT++;
                                    }
                                }
                            }
                            // Control is null once the wrapper has been removed or cleared, and in
                            // that case no result is sent.
                            if (Control != null)
                            {
                                try
                                {
                                    // Invoke runs UpdateParentState on the thread that owns the
                                    // control. Any exception from that call is discarded.
                                    Control.Invoke(new StateCountHandler(UpdateParentState), count, countOUT);
                                }
                                catch
                                {
                                }
                            }
                        }).Start();
                    }
                    else
                    {
                        // HOVER and DOWN take effect on the group at once, with no delay or count.
                        parent.State = value;
                    }
                }
            }

            public Control Control
            {
                get
                {
                    return control;
                }
                set
                {
                    // The old control is unhooked before the new one is hooked, so reassigning
                    // never leaves duplicate subscriptions, and assigning null only unhooks.
                    if (control != null)
                    {
                        control.MouseDown -= OnMouseDown;
                        control.MouseEnter -= OnMouseEnter;
                        control.MouseLeave -= OnMouseLeave;
                        control.MouseUp -= OnMouseUp;
                    }
                    control = value;
                    if (control != null)
                    {
                        control.MouseDown += OnMouseDown;
                        control.MouseEnter += OnMouseEnter;
                        control.MouseLeave += OnMouseLeave;
                        control.MouseUp += OnMouseUp;
                    }
                }
            }

            private void OnMouseDown(object sender, MouseEventArgs e)
            {
                isDown = true;
                State = MouseState.DOWN;
            }

            private void OnMouseEnter(object sender, EventArgs e)
            {
                // Entering also sets isDown, so a button release after entering reports HOVER.
                isDown = true;
                State = MouseState.HOVER;
            }

            private void OnMouseLeave(object sender, EventArgs e)
            {
                // Leaving clears isDown, so a later release reports OUT.
                isDown = false;
                State = MouseState.OUT;
            }

            private void OnMouseUp(object sender, MouseEventArgs e)
            {
                // An OUT result here goes through the same delayed all-OUT check as a leave.
                State = (isDown ? MouseState.HOVER : MouseState.OUT);
            }

            private void UpdateParentState(int count, int countOUT)
            {
                // Only a full match makes the group idle; for example, count 3 with countOUT 3
                // raises IdleState unless the group is already OUT.
                if (countOUT == count)
                {
                    parent.State = MouseState.OUT;
                }
            }
        }
    }
}
