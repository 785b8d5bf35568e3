/*
 * Binds controls that implement IRWDataField inside a panel to a debounced change event, rewrites
 * bracketed unit captions and rescales spin edits from unit tables shared by all panels, and shows
 * a wait cursor after a delay. UIDataInterface walks its children when bound and records the last
 * edited field from TextChanged. A 100 ms timer or entering a bound control then raises OnChange
 * for that field. For the cursor, StDelayedCallback runs a background thread that calls Start
 * after a quiet period and Finish on the next Reset. StThreadAttachedDelayedCallback joins that
 * thread's input to the creating thread, CursorWait swaps Cursor.Current in between, and
 * ApplicationWaitCursor drives one shared CursorWait from the idle event and a message filter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using TeltaZo;

namespace TeltaZo
{
    /// <summary>
    /// This control is used to bind controls to XM.DataFields
    /// </summary>
    public class UIDataInterface : DevExpress.XtraEditors.PanelControl
    {
        /// <summary>
        /// Every matching control hooked by BindRec; BindRec adds to it on each call and never
        /// clears it.
        /// </summary>
        List<IRWDataField> controlList = new List<IRWDataField>();
        /// <summary>
        /// The field whose text changed last and has not been reported yet; null when nothing is
        /// pending.
        /// </summary>
        IRWDataField field;
        System.Windows.Forms.Timer timer;
        /// <summary>
        /// True only while OnChange handlers run, so text changes they cause do not start a nested
        /// report.
        /// </summary>
        bool raising;
        string tableName;

        /// <summary>
        /// Time of the most recent TextChanged; Timer_Tick measures Delay from it, so each new
        /// change pushes the report back.
        /// </summary>
        System.DateTime lastRaise = DateTime.Now;

        public UIDataInterface()
        {
            BorderStyle = BorderStyles.NoBorder;
            Padding = new Padding(0);
        }

        /// <summary>
        /// Quiet time in milliseconds before the pending field is reported. With the 100 ms timer,
        /// a change at t=0 with Delay 500 is reported at the first tick past 500 ms, about 600 ms.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(500)]
        public int Delay { get; set; } = 500;

        /// <summary>
        /// Limits which controls BindRec hooks; null or empty hooks all of them.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        public string TableName { get => tableName; set => tableName = value; }
        /// <summary>
        /// True while BindRec runs from OnCreateControl or Bind, so ShowUnits suspends layout
        /// around bound updates only during binding.
        /// </summary>
        bool rwBinding;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Automatic binding happens only if OnChange already has a subscriber when the control
            // is created; otherwise Bind must be called.
            if (DesignMode || OnChange == null)
                return;
            rwBinding = true;
            // The finally clears the flag even if BindRec throws, so later ShowUnits calls do not
            // suspend layout.
            try
            {
                BindRec(this);
            } finally
            {
                rwBinding = false;
            }
        }

        /// <summary>
        /// Unit key to display text, shared by every instance; ResetUnits adds or overwrites keys
        /// but never removes any.
        /// </summary>
        static Dictionary<string,string> unitNames = new Dictionary<string, string>();
        /// <summary>
        /// Scale factors handed to UnitsHelper and MathUti; ResetUnits replaces the whole
        /// dictionary.
        /// </summary>
        static Dictionary<object, double> unitFactors = new Dictionary<object, double>();

        /// <summary>
        /// Does not refresh any panel itself; captions and spin edits change only when ShowUnits
        /// runs again.
        /// </summary>
        public static void ResetUnits(Dictionary<string, string> unitStrings, Dictionary<object, double> unitScales)
        {
            foreach (var b in unitStrings)
            {
                unitNames[b.Key] = b.Value;
            }
            // The caller's dictionary is kept by reference, so later edits to it change the
            // scaling used here.
            unitFactors = unitScales;
        }
        List<UnitLabel> unitLabels = new List<UnitLabel>();
        private void BindRec(Control container)
        {
            // Unit and spin lists are rebuilt on each bind, while controlList grows and the event
            // handlers are subscribed again on each call.
            unitLabels.Clear();
            spinRanges.Clear();
            foreach (Control c in ControlUti.EnumControls<Control>(container, true))
            {
                if (null != c as IRWDataField)
                {
                    var control = c as IRWDataField;
                    if (control != null)
                    {
                        // Hooked when either table name is empty, they are equal, or the control's
                        // name is a dotted child of the panel's: with TableName "Orders", "Orders"
                        // and "Orders.Lines" match but "OrdersArchive" does not.
                        if (string.IsNullOrEmpty(TableName) || string.IsNullOrEmpty(control.TableName) || control.TableName == TableName || control.TableName.StartsWith(TableName + "."))
                        {
                            c.TextChanged += Control_TextChanged;
                            c.Enter += Control_Enter;
                            controlList.Add(control);
                        }
                    }
                }

                // Only the first bracket pair counts. For "Length [mm]" start is 7 and end 10,
                // giving template "Length [{0}]" and key "mm"; a "[" with no later "]" gives end
                // -1 and the caption is skipped.
                int start = c.Text == null ? -1 : c.Text.IndexOf("[");
                int end = start < 0 ? -1 : c.Text.IndexOf("]", start + 1);
                if (end >= 0)
                {
                    string template = c.Text.Substring(0, start) + "[{0}]" + c.Text.Substring(end + 1);
                    string unitString = c.Text.Substring(start + 1, end - start - 1);

                    unitLabels.Add(new UnitLabel() { Control = c, Template = template, UnitKey = unitString });

                }
                // Bounds are stored as read at bind time and later multiplied by the current
                // scale, so repeated ShowUnits calls do not compound.
                var edit = c as SpinEdit;
                if (edit != null)
                    spinRanges.Add(new SpinRange() { Edit = edit, Min = (double)edit.Properties.MinValue, Max = (double)edit.Properties.MaxValue });
            }

            // The timer is created once per panel and a later Bind reuses it.
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                // Polling every 100 ms means a report can come up to 100 ms after Delay has
                // passed.
                timer.Interval = 100;
                timer.Tick += Timer_Tick;
                timer.Start();
            }
            ShowUnits();
        }

        /// <summary>
        /// Entering any bound control reports the pending field at once instead of waiting for
        /// Delay.
        /// </summary>
        private void Control_Enter(object sender, EventArgs e)
        {
            if (field == null) return;
            RaiseChange();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (field != null)
            {
                TimeSpan span = System.DateTime.Now - lastRaise;
                if (span.TotalMilliseconds > Delay)
                    RaiseChange();
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that raised TextChanged, Enter or the timer
        /// tick.
        /// </summary>
        void RaiseChange()
        {
            if (field == null) return;

            try
            {
                raising = true;
                if (OnChange != null)
                {
                    // Copying the delegate keeps the null check and the call on the same
                    // invocation list.
                    OnChangeHandler handler = OnChange;
                    OnChangeArgs args = new OnChangeArgs();

                    args.control = field;
                    args.fieldName = field.FieldName;
                    args.tableName = field.TableName;

                    handler(this, args);
                }
            }
            finally
            {
                raising = false;
            }
            // Cleared only after the handlers return, which also drops any field recorded by text
            // changes the handlers made. If a handler throws, this line is skipped and the next
            // tick reports the same field again.
            field = null;
        }

        private void Control_TextChanged(object sender, EventArgs e)
        {
            // A change to a different field first reports the pending one, so each field gets its
            // own event; repeated changes to the same field only restart the wait.
            if (field != null && field != sender && !raising)
                RaiseChange();
            lastRaise = DateTime.Now;
            field = sender as IRWDataField;
        }

        List<SpinRange> spinRanges = new List<SpinRange>();
        /// <summary>
        /// Applies the shared unit tables to the captions and spin edits collected by the last
        /// bind; rerunning it after ResetUnits applies the new tables.
        /// </summary>
        public void ShowUnits()
        {
            // A text whose key is not registered is left as it is.
            foreach (UnitLabel a in unitLabels)
                if (unitNames.TryGetValue(a.UnitKey, out string unitName))
                    a.Control.Text = string.Format(a.Template, unitName);

            foreach (SpinRange a in spinRanges)
            {
                // Only spin edits with a non-empty unit are rescaled. A result of zero
                // decimals leaves the edit unchanged.
                if (!string.IsNullOrEmpty(a.Edit.unit))
                {
                    // The decimal count depends on the edit's current value as well as its unit
                    // and the factor table.
                    int decimals = UnitsHelper.GuessDecimals(a.Edit.Value, a.Edit.unit, unitFactors, false);
                    if (decimals != 0)
                    {
                        double scale = MathUti.ScaleValue(a.Edit.unit, unitFactors);
                        a.Edit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
                        // With 2 decimals the mask is "0.00", which also serves as the display
                        // format.
                        a.Edit.Properties.Mask.EditMask = "0." + new string('0', decimals);
                        a.Edit.Properties.Mask.UseMaskAsDisplayFormat = true;
                        // One spin step equals the scale: with scale 2.5 each step moves the value
                        // by 2.5.
                        a.Edit.Properties.Increment = (decimal)(1d * scale);
                        if (a.HasRange)
                        {
                            if (rwBinding)
                                a.Edit.SuspendLayout();
                            try
                            {
                                // Uses the stored bounds, not the edit's current ones: stored 0 to
                                // 10 with scale 2.5 become 0 to 25. A scaled bound outside the
                                // decimal range throws OverflowException.
                                a.Edit.Properties.MinValue = (decimal)(a.Min * scale);
                                a.Edit.Properties.MaxValue = (decimal)(a.Max * scale);
                            }
                            finally
                            {
                                if (rwBinding)
                                    a.Edit.ResumeLayout();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Associates all controls on form to data
        /// </summary>
        public void Bind()
        {
            rwBinding = true;
            try
            {
                BindRec(this);
            }
            finally
            {
                rwBinding = false;
            }
        }
        /// <summary>
        /// Called with the pending field, its FieldName and its TableName.
        /// </summary>
        public delegate void OnChangeHandler(object sender, OnChangeArgs a);
        public event OnChangeHandler OnChange;

        public class OnChangeArgs : EventArgs
        {
            public IRWDataField control;
            public string tableName;
            public string fieldName;
        }

        private class UnitLabel
        {
            public Control Control;
            public string Template;
            public string UnitKey;
        }

        private class SpinRange
        {
            public SpinEdit Edit;
            public double Min;
            public double Max;

            public bool HasRange
            {
                // True when the bounds differ; an edit whose MinValue equals its MaxValue keeps
                // them unchanged.
                get { return Max - Min != 0d; }
            }
        }
    }

    /// <summary>
    ///   Delay the Cursor change by a given timespan.
    /// </summary>
    public class CursorWait : StThreadAttachedDelayedCallback, IDelayedCallbackHandler
    {
        /// <summary>
        /// Cursor.Current as Start found it, put back by Finish.
        /// </summary>
        System.Windows.Forms.Cursor previousCursor;
        System.Windows.Forms.Cursor waitCursor;
        public CursorWait(System.Windows.Forms.Cursor newCursor, TimeSpan delay, bool enabled)
            : base(delay, enabled)
        {
            waitCursor = newCursor;
        }

        /// <summary>
        /// Waits 3000 ms and starts enabled.
        /// </summary>
        public CursorWait() : this(Cursors.WaitCursor, new System.TimeSpan(0, 0, 0, 0, 3000), true) { }
        public CursorWait(System.Windows.Forms.Cursor newCursor, TimeSpan delay) : this(newCursor, delay, true) { }
        public CursorWait(System.Windows.Forms.Cursor newCursor) : this(newCursor, DEFAULT_DELAY) { }
        public CursorWait(System.Windows.Forms.Cursor newCursor, bool enabled) : this(newCursor, DEFAULT_DELAY, enabled) { }

        public static readonly System.TimeSpan DEFAULT_DELAY = new System.TimeSpan(0, 0, 0, 0, 3000);

        /// <summary>
        /// Runs on the worker thread once the delay passes; base.Start attaches its input to the
        /// creating thread before Cursor.Current is changed.
        /// </summary>
        public override void Start()
        {
            base.Start();
            previousCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = waitCursor;
        }

        /// <summary>
        /// The cursor is restored while the threads are still attached, and only then does
        /// base.Finish detach them.
        /// </summary>
        public override void Finish()
        {
            System.Windows.Forms.Cursor.Current = previousCursor;
            base.Finish();
        }

        public System.Windows.Forms.Cursor Cursor
        {
            get { return waitCursor; }
            set { waitCursor = value; }
        }
    }

    /// <summary>
    ///   Provides a static instance of a global delayed waiting cursor.
    /// </summary>
    public class ApplicationWaitCursor : System.Windows.Forms.IMessageFilter
    {
        /// <summary>
        /// One shared delayed cursor, created disabled so nothing shows until it is enabled.
        /// </summary>
        private static CursorWait waiter;
        private static EventHandler idleHandler;
        private static ApplicationWaitCursor instance;
        /// <summary>
        /// Whether the Idle handler and message filter are registered; keeps them from being added
        /// twice.
        /// </summary>
        private static bool hooksInstalled;

        static ApplicationWaitCursor()
        {
            waiter = new CursorWait(Cursors.WaitCursor, false);
            instance = new ApplicationWaitCursor();
            idleHandler = new EventHandler(OnIdle);
        }

        private ApplicationWaitCursor()
        {
        }

        /// <summary>
        /// The cursor to display while wating.  Default is WaitCursor.
        /// </summary>
        static public System.Windows.Forms.Cursor Cursor
        {
            get { return waiter.Cursor; }
            set
            {
                // Hooks are added only when moving from unhooked to a non-default cursor, and
                // removed only on the opposite move. Both checks read the hooked state, which the
                // message filter does not change.
                if (value != Cursors.Default && !hooksInstalled)
                {
                    System.Windows.Forms.Application.Idle += idleHandler;
                    System.Windows.Forms.Application.AddMessageFilter(instance);
                    hooksInstalled = true;
                }
                else if (value == Cursors.Default && hooksInstalled)
                {
                    System.Windows.Forms.Application.Idle -= idleHandler;
                    System.Windows.Forms.Application.RemoveMessageFilter(instance);
                    hooksInstalled = false;
                }
                waiter.Cursor = value;
                // Setting Default also disables the waiter.
                waiter.Enabled = (value != Cursors.Default);
            }
        }

        /// <summary>
        /// The delay before the cursor is displayed.
        /// </summary>
        static public TimeSpan Delay
        {
            get { return waiter.Delay; }
            set { waiter.Delay = value; }
        }

        /// <summary>
        /// Each time the message loop goes idle the countdown restarts, and a cursor already shown
        /// is restored through Finish.
        /// </summary>
        static private void OnIdle(object sender, EventArgs e)
        {
            waiter.Reset();
        }
        /// <summary>
        /// Enabled reflects only the latest filtered message, so the cursor can appear only if the
        /// delay runs out while that message was a left-button-down. Returning false lets every
        /// message go on to normal dispatch.
        /// </summary>
        bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            // LBUTTONDOWN
            if (m.Msg == 0x0201)
            {
                waiter.Enabled = true;
            }
            else
            {
                waiter.Enabled = false;
            }
            return false;
        }
    }

    /// <summary>
    ///   StDelayedCallbackHandler.  A threaded timer that calls the passed
    ///   callback after the specified delay.
    /// </summary>
    public class StDelayedCallback : IDisposable
    {
        /// <summary>
        /// Receives Start after a quiet delay and Finish on the following Reset, both on the worker
        /// thread.
        /// </summary>
        private IDelayedCallbackHandler callback;
        private System.TimeSpan delaySpan;
        private Thread thread;
        private bool disposed;
        private bool started;
        /// <summary>
        /// Signalled by Reset and Dispose; the worker resets it after each wait, so it behaves like
        /// an auto-reset event.
        /// </summary>
        private System.Threading.ManualResetEvent resetEvent;
        private bool enabled;

        /// <summary>
        /// Starts no thread; a subclass must call Init, which lets StThreadAttachedDelayedCallback
        /// record its caller thread and pass itself as handler first.
        /// </summary>
        protected StDelayedCallback()
        {
            resetEvent = new ManualResetEvent(false);
            enabled = true;
        }

        /// <summary>
        /// Construct a DelayedCallbackHandler based on the interface
        /// IDelayedCallbackHandler.
        /// </summary>
        /// <param name="callbackHandler">The callback object to call.</param>
        /// <param name="delay">The timespan to wait.</param>
        /// <param name="enabled">Start the timer on instantiation or only when Enabled is true.</param>
        public StDelayedCallback(IDelayedCallbackHandler callbackHandler, TimeSpan delay, bool enabled)
        {
            resetEvent = new ManualResetEvent(false);
            this.enabled = true;
            // The enabled argument replaces the true set just above.
            this.Init(callbackHandler, delay, enabled);
        }

        protected void Init(IDelayedCallbackHandler callbackHandler, TimeSpan delay, bool enabled)
        {
            callback = callbackHandler;
            delaySpan = delay;
            this.enabled = enabled;
            // A background thread does not keep the process alive; each instance owns one thread.
            thread = new Thread(new ThreadStart(Run));
            thread.Name = GetType().Name + " Thread";
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Each pass waits for a quiet delay, calls Start, then waits for a Reset to call Finish.
        /// After Dispose signals, the loop exits once the current step returns, still calling
        /// Finish if Start had run.
        /// </summary>
        private void Run()
        {
            do
            {
                started = false;
                Wait();
                if (started)
                    Callback();
            } while (!disposed);
        }

        private void Wait()
        {
            // True means Reset or Dispose signalled within delaySpan and the wait restarts without
            // Start; false means the delay passed quietly. Without the Reset on the next line the
            // event would stay set and every later wait would return at once.
            bool b = resetEvent.WaitOne(delaySpan, false);   // reset
            resetEvent.Reset();
            if (!b)
            {
                // A disabled callback skips Start, and the loop begins another wait.
                if (enabled)
                {
                    try
                    {
                        callback.Start();
                    }
                    finally
                    {
                        started = true;
                    }
                }
            }
        }

        private void Callback()
        {
            // No timeout, so the started state lasts until the next Reset or Dispose.
            resetEvent.WaitOne();
            resetEvent.Reset();
            callback.Finish();
        }

        /// <summary>
        /// Resets the timer to the initial interval.  Must do this to reset the timer
        /// before time elapses.
        /// </summary>
        public void Reset()
        {
            resetEvent.Set();
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            // Wakes the worker so it sees disposed and leaves its loop; the event handle itself is
            // not closed.
            resetEvent.Set();
        }

        /// <summary>
        /// Enables or disables the delayed callback.  If the timer elapses while Enabled
        /// is false, the callback will not execute.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            // Read by the worker only when a wait times out, so a change affects the next expiry.
            set { enabled = value; }
        }

        /// <summary>
        /// The delay as time-span from the last Reset call before the callback executes.
        /// </summary>
        public TimeSpan Delay
        {
            get { return delaySpan; }
            // Read at the start of each wait, so a new delay applies from the next wait.
            set { delaySpan = value; }
        }
    }

    /// <summary>
    ///   StThreadAttachedDelayedCallback.
    /// </summary>
    public class StThreadAttachedDelayedCallback : StDelayedCallback, IDelayedCallbackHandler
    {
        /// <summary>
        /// Native id of the constructing thread, whose input the worker attaches to.
        /// </summary>
        private uint callerThreadId = 0;
        private uint workerThreadId = 0;

        /// <summary>
        /// Function from the DLL defininfg AttachThreadInput
        /// </summary>
        /// <param name="currentThreadId">Handle of current thread</param>
        /// <param name="attachToThreadId">Handle of thread to attach to</param>
        /// <param name="attach">Attach(true) or detach(false)</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("USER32.DLL", EntryPoint = "AttachThreadInput")]
        private static extern uint AttachThreadInput(uint currentThreadId, uint attachToThreadId, bool attach);

        /// <summary>
        /// Retrives OS system thread ID
        /// </summary>
        /// <returns>uint thread id</returns>
		[System.Runtime.InteropServices.DllImport("KERNEL32.DLL", EntryPoint = "GetCurrentThreadId")]
        private static extern uint GetCurrentThreadId();

        /// <summary>
        /// Construct a DelayedCallbackHandler based on the input delay.
        /// </summary>
        /// <param name="delay">The delay to wait</param>
        public StThreadAttachedDelayedCallback(TimeSpan delay, bool enabled)
            : base()
        {
            // Captured before Init starts the worker, so Start always has the caller's id.
            this.callerThreadId = GetCurrentThreadId();

            // Passes itself as handler, so the worker calls this class's Start and Finish or an
            // override such as CursorWait's.
            base.Init(this, delay, enabled);
        }

        public StThreadAttachedDelayedCallback(TimeSpan delay)
            : this(delay, true)
        {
        }

        /// <summary>
        /// Attached the new thread to the current thread to correctly handle focus messages.
        /// </summary>
        public virtual void Start()
        {
            this.workerThreadId = GetCurrentThreadId();
            // Sharing input state with the caller thread lets calls on the worker, such as setting
            // Cursor.Current, act on the caller's input.
            AttachThreadInput(workerThreadId, callerThreadId, true);
        }

        /// <summary>
        /// Detach the new thread after the delay
        /// </summary>
        public virtual void Finish()
        {
            // Undoes the attach made in Start, using the worker id Start recorded.
            AttachThreadInput(workerThreadId, callerThreadId, false);
        }
    }
}
