/*
 * Pushes a progress value and a status to the taskbar button of TargetForm through the WinApi
 * helpers SetProgressValue and SetProgressState. Minimum, Maximum and Value are kept in order
 * because each setter clamps the other two. Every change to them or to State goes through an
 * On...Changed method, which refreshes the taskbar before raising its event. A one-shot WinForms
 * timer, started in either constructor, repeats that refresh half a second after construction, so
 * values assigned before TargetForm was set still reach the taskbar. Nothing is sent while
 * TargetForm is null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using static Guna.UI2.WinForms.Helpers.WinApi;

namespace Guna.UI2.WinForms
{
    public class Guna2TaskBarProgress : Component
    {
        /// <summary>
        /// Owns pollingTimer, which is created with it, so disposing this container in Dispose also
        /// disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer pollingTimer;
        /// <summary>
        /// Read only by UpdateTaskbar; while it is null, every update is skipped.
        /// </summary>
        private Form targetForm;
        /// <summary>
        /// Backing delegates for the four events; the custom add and remove accessors below replace
        /// them atomically.
        /// </summary>
        private System.EventHandler stateChangedHandler;
        private System.EventHandler maximumChangedHandler;
        private System.EventHandler minimumChangedHandler;
        private System.EventHandler valueChangedHandler;
        /// <summary>
        /// Together with maximum these keep minimum &lt;= currentValue &lt;= maximum, all
        /// nonnegative, because each setter clamps the others; minimum and currentValue start at 0.
        /// </summary>
        private int minimum;
        private int currentValue;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        public Guna2TaskBarProgress()
        {
            InitializeComponent();
            // Starts the single delayed refresh; PollingTimer_Tick switches the timer off after
            // its first tick.
            pollingTimer.Enabled = true;
        }

        public Guna2TaskBarProgress(System.ComponentModel.IContainer container)
        {
            // Adding to the container first means the designer's container disposes this
            // component, and with it the timer, when that container is disposed.
            container.Add(this);
            InitializeComponent();
            pollingTimer.Enabled = true;
        }

        /// <summary>
        /// A WinForms timer ticks through the message loop of the thread that created it, so
        /// UpdateTaskbar runs there every 500 ms until disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pollingTimer = new System.Windows.Forms.Timer(this.components);


            //
            //PollingTimer
            //
            this.pollingTimer.Interval = 500;
            this.pollingTimer.Tick += new System.EventHandler(PollingTimer_Tick);

        }


        public Form TargetForm
        {
            get
            {
                return this.targetForm;
            }
            // Assigning does not refresh the taskbar by itself; the new form is updated at the
            // next timer tick or the next property change.
            set
            {
                this.targetForm = value;
            }
        }

        public enum TaskbarStates
        {
            NoProgress = 0,
            Indeterminate = 1,
            Normal = 2,
            Error = 4,
            Paused = 8
        }

        private TaskbarStates state = TaskbarStates.Normal;

        /// <summary>
        /// Maps one-to-one by name; any value outside the five members, such as the combination
        /// Error | Paused (12), falls back to Normal.
        /// </summary>
        private TbpFlag ToTbpFlag(TaskbarStates taskbarState)
        {
            switch (taskbarState)
            {
                case TaskbarStates.NoProgress:
                    return TbpFlag.NoProgress;
                case TaskbarStates.Indeterminate:
                    return TbpFlag.Indeterminate;
                case TaskbarStates.Normal:
                    return TbpFlag.Normal;
                case TaskbarStates.Error:
                    return TbpFlag.Error;
                case TaskbarStates.Paused:
                    return TbpFlag.Paused;
                default:
                    return TbpFlag.Normal;
            }
        }

        /// <summary>
        /// Sends Value against Maximum only, so Minimum is not passed on: with Minimum 20, Maximum
        /// 100 and Value 20 the call still carries 20 of 100. Reading Handle on a form whose window
        /// does not exist yet makes WinForms create it.
        /// </summary>
        private void UpdateTaskbar()
        {
            if (TargetForm != null)
            {
                SetProgressValue(TargetForm.Handle, Value, Maximum);
                SetProgressState(TargetForm.Handle, ToTbpFlag(State));
            }
        }

        /// <summary>
        /// Lock-free subscription: read the current delegate, build the combined one, and
        /// CompareExchange it in only if no other thread replaced the field meanwhile; otherwise
        /// retry with the value that was found.
        /// </summary>
        public event System.EventHandler StateChanged
        {
            add
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.stateChangedHandler;
                do
                {
                    assumedHandler = oldHandler;

                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.stateChangedHandler, (System.EventHandler)System.Delegate.Combine(assumedHandler, value), assumedHandler);
                }
                while (oldHandler != assumedHandler);
            }
            // Same loop with Delegate.Remove; removing a handler that was never added leaves the
            // list as it was.
            remove
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.stateChangedHandler;

                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.stateChangedHandler, (System.EventHandler)System.Delegate.Remove(assumedHandler, value), assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Refreshes the taskbar before notifying subscribers, so handlers run after it is already
        /// updated; they always receive EventArgs.Empty, not e.
        /// </summary>
        protected virtual void OnStateChanged(System.EventArgs e)
        {
            UpdateTaskbar();
            if (stateChangedHandler != null)
            {
                stateChangedHandler(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as StateChanged, applied to maximumChangedHandler.
        /// </summary>
        public event System.EventHandler MaximumChanged
        {
            add
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.maximumChangedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.maximumChangedHandler, (System.EventHandler)System.Delegate.Combine(assumedHandler, value), assumedHandler);
                } while (oldHandler != assumedHandler);

            }
            remove
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.maximumChangedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.maximumChangedHandler, (System.EventHandler)System.Delegate.Remove(assumedHandler, value), assumedHandler);
                } while (oldHandler != assumedHandler);

            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        protected virtual void OnMaximumChanged(System.EventArgs e)
        {
            UpdateTaskbar();
            if (maximumChangedHandler != null)
            {
                maximumChangedHandler(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, applied to minimumChangedHandler.
        /// </summary>
        public event System.EventHandler MinimumChanged
        {
            add
            {
                System.EventHandler oldHandler, assumedHandler;


                oldHandler = this.minimumChangedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.minimumChangedHandler, (System.EventHandler)System.Delegate.Combine(assumedHandler, value), assumedHandler);

                } while (oldHandler != assumedHandler);

            }
            remove
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.minimumChangedHandler;

                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.minimumChangedHandler, (System.EventHandler)System.Delegate.Remove(assumedHandler, value), assumedHandler);
                } while (oldHandler != assumedHandler);

            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        protected virtual void OnMinimumChanged(System.EventArgs e)
        {
            UpdateTaskbar();
            if (minimumChangedHandler != null)
            {
                minimumChangedHandler(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern, applied to valueChangedHandler.
        /// </summary>
        public event System.EventHandler ValueChanged
        {
            add
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.valueChangedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.valueChangedHandler, (System.EventHandler)System.Delegate.Combine(assumedHandler, value), assumedHandler);
                } while (oldHandler != assumedHandler);

            }
            remove
            {
                System.EventHandler oldHandler, assumedHandler;
                oldHandler = this.valueChangedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    oldHandler = System.Threading.Interlocked.CompareExchange(ref this.valueChangedHandler, (System.EventHandler)System.Delegate.Remove(assumedHandler, value), assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        protected virtual void OnValueChanged(System.EventArgs e)
        {
            UpdateTaskbar();
            if (valueChangedHandler != null)
            {
                valueChangedHandler(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Skips only when Value equals Maximum exactly; otherwise the Value setter clamps, so with
        /// Value 95 and Maximum 100, Increment(10) stores 100.
        /// </summary>
        public void Increment(int value)
        {
            if (Value != Maximum)
                Value += value;
        }


        /// <summary>
        /// Mirror of Increment: with Value 3 and Minimum 0, Decrement(5) goes through the setter
        /// and stores 0.
        /// </summary>
        public void Decrement(int value)
        {
            if (Value != Minimum)
                Value -= value;
        }

        [System.ComponentModel.DefaultValue(TaskbarStates.Normal)]
        public TaskbarStates State
        {
            get
            {
                return this.state;
            }
            // No equality check, so assigning the current State still refreshes the taskbar and
            // raises StateChanged.
            set
            {
                state = value;
                OnStateChanged(System.EventArgs.Empty);
            }
        }

        [Browsable(true)]
        [DefaultValue(100)]
        [Description("The control's maximum value.")]
        public virtual int Maximum
        {
            get
            {
                return maximum;
            }
            set
            {
                // The comparison uses the unclamped argument, so setting -5 while Maximum is
                // already 0 still stores 0 and raises MaximumChanged.
                if (maximum != value)
                {

                    if (value < 0)
                        value = 0;

                    // Value and Minimum are pulled down by writing their fields directly, so
                    // ValueChanged and MinimumChanged are not raised: with Maximum 100 and Value
                    // 80, setting Maximum to 50 gives Value 50 and only MaximumChanged fires.
                    maximum = value;
                    if (currentValue > maximum)
                        currentValue = maximum;

                    if (minimum > maximum)
                        minimum = maximum;

                    OnMaximumChanged(System.EventArgs.Empty);
                }
            }
        }

        [Browsable(true)]
        [DefaultValue(0)]
        [Description("The control's minimum value.")]
        public virtual int Minimum
        {
            get
            {
                return minimum;
            }
            set
            {
                if (minimum != value)
                {
                    if (value < 0)
                        value = 0;

                    // Raising Minimum past Value or Maximum likewise moves their fields up
                    // silently: with Minimum 0, Value 10 and Maximum 100, setting Minimum to 150
                    // gives Value 150 and Maximum 150, and only MinimumChanged fires.
                    minimum = value;
                    if (currentValue < minimum)
                        currentValue = minimum;

                    if (minimum > maximum)
                        maximum = minimum;
                    OnMinimumChanged(System.EventArgs.Empty);
                }
            }
        }

        [DefaultValue(0)]
        [Description("Gets or sets the current position of the progress bar.")]
        public virtual int Value
        {
            get
            {
                return currentValue;
            }
            set
            {
                // Compared against the raw argument before clamping: out-of-range values snap to
                // the nearest bound, so 250 with Maximum 100 stores 100, and ValueChanged fires
                // even if Value was already 100.
                if (currentValue != value)
                {

                    if (value < minimum)
                        currentValue = minimum;
                    else if (value > maximum)
                        currentValue = maximum;
                    else
                        currentValue = value;

                    OnValueChanged(System.EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Default upper bound, matching the DefaultValue(100) on Maximum.
        /// </summary>
        private int maximum = 100;

        /// <summary>
        /// The first tick pushes the current settings to the taskbar, then disables the timer so it
        /// never fires again; after that, refreshes come only from property changes.
        /// </summary>
        private void PollingTimer_Tick(object sender, System.EventArgs e)
        {
            UpdateTaskbar();
            pollingTimer.Enabled = false;



        }
    }
}
