using System;
using System.Windows.Threading;

namespace obviro.mm.avt.UtilityLib
{
    /// <summary>
    /// Runs an action on the UI thread once no new request has come for the given delay: every
    /// Execute restarts the wait and replaces the pending action, so a burst of requests (resizes,
    /// selection changes) runs only the last one.
    /// </summary>
    public class DelayedUiActionExecuter
    {
        private readonly DispatcherTimer _timer;
        private Delegate _pendingAction;
        private object[] _pendingArgs;
        private Dispatcher _pendingDispatcher;

        /// <summary>
        /// The timer runs on the dispatcher of the thread that creates the executer.
        /// </summary>
        public DelayedUiActionExecuter(int delayInMilliseconds)
        {
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(delayInMilliseconds);
            _timer.Tick += OnTimerTick;
        }

        public void Execute(Action action)
        {
            Execute(action, null);
        }

        /// <summary>
        /// A null dispatcher runs the action on the executer's own dispatcher.
        /// </summary>
        public void Execute(Delegate action, Dispatcher dispatcher, params object[] args)
        {
            _timer.Stop();
            _pendingAction = action;
            _pendingArgs = args;
            _pendingDispatcher = dispatcher;
            _timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            _timer.Stop();
            Delegate action = _pendingAction;
            object[] args = _pendingArgs;
            Dispatcher dispatcher = _pendingDispatcher;
            _pendingAction = null;
            _pendingArgs = null;
            _pendingDispatcher = null;
            if (action == null)
            {
                return;
            }
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(action, args);
            }
            else
            {
                action.DynamicInvoke(args);
            }
        }
    }
}
