/*
 * Closes the commissioning popup when the main window is moved and reopens it shortly afterwards.
 * A property observer watches IsCommissioningWindowOpen and, through the dispatcher, attaches a
 * move handler to the main window while the popup is open and detaches it when the popup closes.
 * The first move starts a 100 ms timer and closes the popup. When the timer fires, it is torn down
 * and a dispatcher action reopens the popup if no other window is shown and the application is not
 * minimized. The moved flag blocks further handling until the timer has fired.
 */
namespace Selsatia.Sollemex.Core.Ui.CommissioningPopup
{
    using System;
    using System.Linq;
    using System.Timers;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    /// <inheritdoc />
    internal class MoveMainWindowHandler
    {
        private readonly ICommissioningPopUpState viewController;
        private readonly IDispatcher dispatcher;
        private readonly IApplication application;
        private readonly Func<ITimer> createTimer;
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        /// <summary>
        /// True from the first move until the timer fires; while it is set, popup changes neither
        /// attach nor detach the handler, so the handler stays attached during the close-and-reopen
        /// cycle.
        /// </summary>
        private bool moved = false;

        public MoveMainWindowHandler(
            ICommissioningPopUpState viewController,
            IDispatcher dispatcher,
            Func<ITimer> createTimer,
            IApplication application)
        {
            this.viewController = viewController;
            this.dispatcher = dispatcher;
            this.createTimer = createTimer;
            this.application = application;

            // Each change of IsCommissioningWindowOpen is handled through the dispatcher rather
            // than on the thread that raised it.
            PropertyObserverFactory.CreateStatic(this.viewController, nameof(ICommissioningPopUpState.IsCommissioningWindowOpen),
                        args => dispatcher.Action(() => this.OnCommissioningWindowOpen(args)))
                    .Register(viewController);
        }

        private void OnCommissioningWindowOpen(ICommissioningPopUpState obj)
        {
            if (!this.moved)
            {
                // The application is cast to IMainWindow, and the popup's open state decides
                // whether moves are watched.
                if (obj.IsCommissioningWindowOpen)
                {
                    ((IMainWindow)this.application).AttachMoveHandler(this.HandleLocationChanged);
                }
                else
                {
                    ((IMainWindow)this.application).DetachMoveHandler(this.HandleLocationChanged);
                }
            }
        }

        private void HandleLocationChanged(object sender, EventArgs e)
        {
            // A move is ignored while a cycle is already running or while the popup is closed.
            if (!this.moved && this.viewController.IsCommissioningWindowOpen)
            {
                Log.Debug("Engaging timer");
                this.moved = true;
                var timer = this.createTimer?.Invoke();
                if (timer != null)
                {
                    timer.Elapsed += OnElapsed;
                    timer.Interval = 100;
                    // AutoReset is on, but OnElapsed disables and disposes the timer on its first
                    // tick, so it fires once.
                    timer.AutoReset = true;
                    timer.Enabled = true;
                    // Closing the popup here triggers the property observer, but moved is already
                    // true, so the move handler is not detached.
                    this.viewController.IsCommissioningWindowOpen = false;
                }
            }

            return;

            void OnElapsed(object o, ElapsedEventArgs elapsedEventArgs)
            {
                Log.Debug("Dispose timer");
                var timer = (ITimer)o;
                // The reopen check is queued on the dispatcher, and moved is cleared right after
                // queuing, which can happen before that check has run.
                this.dispatcher?.Action(() => this.OpenCommissioningDialogIfNoOtherDialogIsShown());
                timer.Enabled = false;
                timer.Elapsed -= OnElapsed;
                timer.Stop();
                timer.Dispose();
                this.moved = false;
            }
        }

        private void OpenCommissioningDialogIfNoOtherDialogIsShown()
        {
            // Reopens only when the main window is the sole SelsatiaWindowBase shown, so another
            // dialog is not covered, and not while minimized.
            if (this.application.GetWindows<CustomControls.SelsatiaWindowBase>().Count() == 1 && !this.application.IsMinimized)
            {
                this.viewController.IsCommissioningWindowOpen = true;
            }
        }

        /// <summary>
        /// Logger used for the timer debug messages.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MoveMainWindowHandler));
    }
}
