/*
 * Reopens the commissioning window when the application is restored from being minimized while
 * commissioning enforcement is active. Window state changes become transitions of a two-state
 * Mealy machine that starts in NotMinimized. Only the transition from Minimized to NotMinimized
 * carries an action, and that action sets IsCommissioningWindowOpen.
 */
namespace Selsatia.Sollemex.Core.Ui.CommissioningPopup
{
    using System;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Statemachine;
    using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

    /// <inheritdoc />
    internal class LeaveMinimizedStateHandler
    {
        private readonly IApplication application;
        private readonly ICommissioningEnforcement commissioningEnforcement;
        private readonly IViewController viewController;
        private readonly MealyStateMachine stateMachine;

        public LeaveMinimizedStateHandler(
            IApplication application,
            ICommissioningEnforcement commissioningEnforcement,
            IViewController viewController,
            Func<Enum, MealyStateMachine> createMealyStateMachine)
        {
            this.application = application;
            this.commissioningEnforcement = commissioningEnforcement;
            this.viewController = viewController;
            // The machine is created before the StateChanged subscription, so it exists when the
            // first window state event arrives.
            this.stateMachine = InitializeStateMachine(createMealyStateMachine);
            application.StateChanged += this.OnWindowStateChanged;
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            // A null application, or any state other than the three listed, matches no case, so no
            // transition is executed.
            switch (this.application?.WindowState)
            {
                case System.Windows.WindowState.Normal:
                case System.Windows.WindowState.Maximized:
                    this.stateMachine.ExecuteTransition(WindowTransition.LeaveMinimized);
                    break;
                case System.Windows.WindowState.Minimized:
                    this.stateMachine.ExecuteTransition(WindowTransition.Minimized);
                    break;
            }
        }

        private MealyStateMachine InitializeStateMachine(Func<Enum, MealyStateMachine> createMealyStateMachine)
        {
            // The factory receives the initial state, so the machine starts in NotMinimized.
            MealyStateMachine stateMachine = createMealyStateMachine?.Invoke(WindowsState.NotMinimized);
            if (stateMachine != null)
            {
                stateMachine.AddTransition(new MealyTransition(WindowTransition.Minimized, WindowsState.NotMinimized, WindowsState.Minimized));
                // Only this transition has an action, so ShowCommissioningDialog runs when the
                // window goes from Minimized to Normal or Maximized.
                stateMachine.AddTransition(new MealyTransition(WindowTransition.LeaveMinimized, WindowsState.Minimized, WindowsState.NotMinimized, this.ShowCommissioningDialog));
                return stateMachine;
            }

            return null;
        }

        private void ShowCommissioningDialog()
        {
            // Enforcement is checked when the window is restored, not when it was minimized.
            if (this.commissioningEnforcement.Active)
            {
                this.viewController.IsCommissioningWindowOpen = true;
            }
        }

        /// <summary>
        /// States of the machine; NotMinimized is the start state.
        /// </summary>
        internal enum WindowsState
        {
            Minimized,
            NotMinimized,
        }

        /// <summary>
        /// Inputs passed to the machine by OnWindowStateChanged.
        /// </summary>
        private enum WindowTransition
        {
            Minimized,
            LeaveMinimized,
        }
    }
}
