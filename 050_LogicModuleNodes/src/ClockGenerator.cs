using System;
using System.ComponentModel;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// A node to create a cycle signal that can be stopped or resumed. 
    /// </summary>
    public class ClockGenerator : LogicNodeBase, IReinitializable, IDeactivatable<BoolValueObject>
    {
        #region Private fields

        /// <summary>
        /// Type service, which is used to create value objects.
        /// </summary>
        private readonly ITypeService typeService;

        /// <summary>
        /// Gets the scheduler service used by this instance.
        /// </summary>
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// The editor service.
        /// </summary>
        private readonly IEditorService editorService;

        /// <summary>
        /// Inital cycle value that may be restored after reinitialization.
        /// </summary>
        private TimeSpan? initalCycleValue;

        /// <summary>
        /// The id of the scheduler service currently used.
        /// It can be used to cancel the actual invokation.
        /// </summary>
        private SchedulerToken currentSchedulerId;

        /// <summary>
        /// Stores the time when the next invocation is scheduled.
        /// </summary>
        private DateTime scheduledTime;

        private bool activationHandled;
        private bool deactivationHandled;
        private TimeSpan? cycleTimeLeftWhenReactivating;

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the ClockGenerator class.
        /// </summary>
        /// <param name="context">The logic node context.</param>
        public ClockGenerator(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");

            typeService = context.GetService<ITypeService>();
            schedulerService = context.GetService<ISchedulerService>();
            editorService = context.GetService<IEditorService>();

            // Define and create inputs
            Active = typeService.CreateBool("BINARY", "Active", true);
            // Deactivation inputs are created with Abort as the default action, and
            // RefreshSameType is passed for the shared type link.
            this.CreateDeactivationInputs(typeService, "BINARY", "Abort", false, true, RefreshSameType);
            this.CreateRestartAndReinitializeInputs(typeService);

            // Define and create outputs
            Output = typeService.CreateBool("BINARY", "Output");

            // Define and create input/outputs
            Cycle = typeService.CreateTimeSpan("TIMESPAN", "Cycle", TimeSpan.FromSeconds(10));
            // The one second lower limit keeps the catch-up loop in GetNextTickTime from running
            // with a zero cycle.
            Cycle.MinValue = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Gets the inputs.
        /// </summary>
        [Input(DisplayOrder = 4, InitOrder = 1, IsDefaultShown = false, IsInput = false)]
        public BoolValueObject Active { get; private set; }

        /// <summary>
        /// Gets or sets the restart input.
        /// </summary>
        [Input(DisplayOrder = 10, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Restart { get; set; }

        /// <summary>
        /// Gets or sets the reinitialize input.
        /// </summary>
        [Input(DisplayOrder = 10, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Reinitialize { get; set; }

        /// <summary>
        /// Gets or sets the HasRestartInput parameter that indicates wether a Restart input is shown.
        /// </summary>
        [Parameter(DisplayOrder = 9, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasRestartInput { get; set; }

        /// <summary>
        /// Gets or sets the HasReinitializeInput parameter that indicates wether a Reinitialize input is shown.
        /// </summary>
        [Parameter(DisplayOrder = 11, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasReinitializeInput { get; set; }

        /// <summary>
        /// Gets or sets the DeactivationOption parameter that allows to indicate the behavior when the node is deactivated.
        /// </summary>
        [Parameter(DisplayOrder = 5, InitOrder = 2, IsDefaultShown = false)]
        public EnumValueObject DeactivateAction { get; set; }

        /// <summary>
        /// Gets or sets the output value to be set when the clock is deactivated.
        /// </summary>
        [Parameter(DisplayOrder = 6, InitOrder = 3, IsDefaultShown = false)]
        public BoolValueObject DeactivateValue { get; set; }

        /// <summary>
        /// Gets the output.
        /// </summary>
        [Output(IsRequired = true, DisplayOrder = 1)]
        public BoolValueObject Output { get; private set; }

        /// <summary>
        /// Gets the input/outputs.
        /// </summary>
        [Input(DisplayOrder = 1, IsInput = false, IsDefaultShown = true, InitOrder = 1)]
        public TimeSpanValueObject Cycle { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the logic.
        /// </summary>
        public override void Execute()
        {
            if (HandleBaseTimingInputs())
            {
                return;
            }

            if (Active.Value && Cycle.WasSet)
            {
                // A changed Cycle restarts the clock with an immediate tick, and the old pending
                // tick is cancelled so two chains never run.
                CancelCurrentDelays();
                Activate();
            }
        }

        /// <summary>
        /// Starts up the node.
        /// </summary>
        public override void Startup()
        {
            if (Cycle.HasValue)
            {
                // Records the configured cycle so that Reinitialize can restore it after Cycle was
                // changed at runtime.
                initalCycleValue = Cycle.Value;

                if (Active.HasValue && Active.Value)
                {
                    Activate();
                }
            }
        }

        private void Activate()
        {
            // When reactivating immediately send first tick at right time, from now on regular cycle interval is used.
            if (cycleTimeLeftWhenReactivating.HasValue)
            {
                // Resumes a paused clock so the first tick keeps the old phase. Example: paused
                // with 4 s left, the next tick fires 4 s after reactivation and later ticks follow
                // the regular cycle.
                scheduledTime = schedulerService.Now.ToUniversalTime().Add(cycleTimeLeftWhenReactivating.Value);
                cycleTimeLeftWhenReactivating = null;
                currentSchedulerId = schedulerService.InvokeAt(scheduledTime, HandleTick);
            }
            else
            {
                // First tick should be immediately.
                scheduledTime = schedulerService.Now.ToUniversalTime();
                // Called directly, so the output goes true right away and scheduledTime is the
                // base for the next tick times.
                HandleTick();
            }
        }

        private void HandleTick()
        {
            // The output is only ever set to true here. A false value comes only from
            // DeactivateValue when the node is deactivated.
            Output.Value = true;
            // No further tick is scheduled while inactive, so the Finish option lets the pending
            // tick fire once and then stop.
            if (Active.Value)
            {
                currentSchedulerId = schedulerService.InvokeAt(GetNextTickTime(), HandleTick);
            }
        }

        /// <summary>
        /// Gets the time of the next tick.
        /// It might be necessary to skip intervals when actual time is after next regular tick.
        /// </summary>
        /// <returns>The time of the next tick.</returns>
        private DateTime GetNextTickTime()
        {
            // Ensure we are not adding cyle timeSpan too often if we are
            // behind time because not executed for a while.
            do
            {
                // Adds at least one cycle, then keeps adding until the result is no longer in the
                // past, so missed ticks are skipped instead of fired in a burst. Example:
                // scheduled at 10:00:00, cycle 10 s, now 10:00:35 gives 10:00:40.
                scheduledTime = scheduledTime.Add(Cycle.Value);
            } while (scheduledTime < schedulerService.Now.ToUniversalTime());

            return scheduledTime;
        }

        private bool HandleBaseTimingInputs()
        {
            // The two flags keep a repeated Active edge from rescheduling a clock that is already
            // running, or from running the deactivation action twice.
            if (Active.Value && Active.WasSet)
            {
                if (!activationHandled)
                {
                    CancelCurrentDelays();
                    Activate();
                    activationHandled = true;
                }

                deactivationHandled = false;
                return true;
            }

            // While inactive, every execution is consumed here, so Reinitialize, Restart and Cycle
            // changes have no effect until Active is true again.
            if (!Active.Value)
            {
                if (Active.WasSet)
                {
                    if (!deactivationHandled)
                    {
                        HandleDeactivation();
                        deactivationHandled = true;
                    }

                    activationHandled = false;
                }

                return true;
            }

            // Reinitialize is checked before Restart. If both are set together, the cycle is
            // restored and the clock restarts only once.
            if (Reinitialize != null && Reinitialize.HasValue && Reinitialize.Value && Reinitialize.WasSet)
            {
                CancelCurrentDelays();
                ReinitializeValues();
                Activate();
                return true;
            }

            if (Restart != null && Restart.HasValue && Restart.Value && Restart.WasSet)
            {
                CancelCurrentDelays();
                Activate();
                return true;
            }

            return false;
        }

        private void HandleDeactivation()
        {
            switch (DeactivateAction.Value)
            {
                case "Abort":
                    CancelCurrentDelays();
                    break;
                case "AbortAndSend":
                    CancelCurrentDelays();
                    Output.Value = DeactivateValue.Value;
                    break;
                case "PauseAndSend":
                    Output.Value = DeactivateValue.Value;
                    Pause();
                    break;
                case "Pause":
                    Pause();
                    break;
                case "Finish":
                    // Do not cancel current delay, but do not schedule the next one.
                    break;
                default:
                    // Any DeactivateAction value other than the five listed stops execution with
                    // this exception.
                    throw new InvalidEnumArgumentException(
                        "Unknown DeactivateOption: " + DeactivateAction.Value);
            }
        }

        private void Pause()
        {
            // Remaining time until the pending tick. It is negative if the tick time has already
            // passed, which makes the resumed tick due at once.
            cycleTimeLeftWhenReactivating = scheduledTime.Subtract(schedulerService.Now.ToUniversalTime());
            CancelCurrentDelays();
        }

        /// <summary>
        /// Cancels the current delays.
        /// </summary>
        private void CancelCurrentDelays()
        {
            // The token is cleared after removal, so calling this twice or with no pending tick
            // does nothing.
            if (currentSchedulerId != null)
            {
                schedulerService.Remove(currentSchedulerId);
                currentSchedulerId = null;
            }
        }

        private void ReinitializeValues()
        {
            if (initalCycleValue.HasValue)
            {
                Cycle.Value = initalCycleValue.Value;
            }
        }

        private void RefreshSameType()
        {
            // Output and DeactivateValue are registered as a shared type, because DeactivateValue
            // is written straight to Output.
            editorService.ClearAllSharedTypeRegistration(this);
            if (DeactivateValue != null)
            {
                editorService.RegisterSharedType(this, Output, DeactivateValue);
            }
        }

        #endregion
    }
}
