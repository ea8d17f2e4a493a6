using System;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    /// <summary>
    /// A node that creates both a blinking and a constant alarm signal based on a fault input.
    /// </summary>
    public class AlarmIndicator : LogicNodeBase, IReinitializable
    {
        #region private Members

        /// <summary>
        /// The type service.
        /// </summary>
        private readonly ITypeService typeService;

        /// <summary>
        /// The scheduler service.
        /// </summary>
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// The inital cycle value.
        /// </summary>
        private TimeSpan? initalAcknowlegdedCycleValue;

        /// <summary>
        /// The inital blinking cycle value.
        /// </summary>
        private TimeSpan? initalBlinkCycleValue;

        /// <summary>
        /// The id of the current scheduled invokation.
        /// </summary>
        private SchedulerToken currentSchedulerId;

        /// <summary>
        /// The scheduled blinking cycle.
        /// </summary>
        private TimeSpan? scheduledBlinkingCycle;

        /// <summary>
        /// The old state;
        /// </summary>
        private FaultState oldFaultState;

        /// <summary>
        /// The new state.
        /// </summary>
        private FaultState newFaultState;

        /// <summary>
        /// The synchronize object.
        /// </summary>
        private readonly object syncObject = new object();

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the AlarmIndicator class.
        /// </summary>
        /// <param name="context">The logic node context.</param>
        public AlarmIndicator(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");

            typeService = context.GetService<ITypeService>();
            schedulerService = context.GetService<ISchedulerService>();

            // Define and create inputs
            AlarmInput = typeService.CreateBool("BINARY", "Fault", false);
            Acknowledge = typeService.CreateBool("BINARY", "Acknowledge", false);
            Active = typeService.CreateBool("BINARY", "Active", true);
            this.CreateRestartAndReinitializeInputs(typeService);

            // Define and create outputs
            BlinkOutput = typeService.CreateBool("BINARY", "OpticalOutput");
            ConstantAlarmOutput = typeService.CreateBool("BINARY", "AcousticOutput");

            // Define and create input/outputs
            BlinkCycle = typeService.CreateTimeSpan("TIMESPAN", "BlinkCycle", TimeSpan.FromSeconds(1));
            // Both blink cycles have a one second minimum.
            BlinkCycle.MinValue = TimeSpan.FromSeconds(1);
            AcknowledgedBlinkCycle = typeService.CreateTimeSpan(
                "TIMESPAN", "AckBlinkCycle", TimeSpan.FromSeconds(5));
            AcknowledgedBlinkCycle.MinValue = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Gets or sets the alarm input.
        /// </summary>
        [Input(DisplayOrder = 1, InitOrder = 3, IsRequired = true)]
        public BoolValueObject AlarmInput { get; private set; }

        /// <summary>
        /// Gets or sets the acknowledge input.
        /// </summary>
        [Input(DisplayOrder = 2, InitOrder = 3)]
        public BoolValueObject Acknowledge { get; private set; }

        /// <summary>
        /// Gets the Cycle value used when the fault state is alarm (blinking).
        /// </summary>
        [Input(DisplayOrder = 3, IsInput = false, IsDefaultShown = true, InitOrder = 1)]
        public TimeSpanValueObject BlinkCycle { get; private set; }

        /// <summary>
        /// Gets the Cycle value used when the fault state is acknowledged (blinking).
        /// </summary>
        [Input(DisplayOrder = 4, IsInput = false, IsDefaultShown = true, InitOrder = 1)]
        public TimeSpanValueObject AcknowledgedBlinkCycle { get; private set; }

        /// <summary>
        /// Gets the active input.
        /// </summary>
        [Input(DisplayOrder = 5, InitOrder = 1, IsDefaultShown = false, IsInput = false)]
        public BoolValueObject Active { get; private set; }

        /// <summary>
        /// Gets or sets the restart input.
        /// </summary>
        [Input(DisplayOrder = 10, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Restart { get; set; }

        /// <summary>
        /// Gets or sets the reinitialize input.
        /// </summary>
        [Input(DisplayOrder = 12, InitOrder = 2, IsRequired = true)]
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
        /// Gets the optical output.
        /// </summary>
        [Output(IsRequired = true, DisplayOrder = 2)]
        public BoolValueObject BlinkOutput { get; private set; }

        /// <summary>
        /// Gets the acoustic output.
        /// </summary>
        [Output(IsRequired = true, DisplayOrder = 1)]
        public BoolValueObject ConstantAlarmOutput { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Executes the logic.
        /// </summary>
        public override void Execute()
        {
            // When a timing input is handled, fault and acknowledge edges in that execution are
            // skipped. The state set by HandleBaseTimingInputs is then applied below.
            if (!HandleBaseTimingInputs() && Active.Value)
            {
                if (AlarmInput.HasValue && AlarmInput.WasSet && AlarmInput.Value)
                {
                    newFaultState = FaultState.Alarm;
                }
                else if (AlarmInput.HasValue && AlarmInput.WasSet && !AlarmInput.Value)
                {
                    newFaultState = FaultState.Off;
                }
                else if (Acknowledge.HasValue && Acknowledge.WasSet && Acknowledge.Value
                         && !AlarmInput.WasSet && oldFaultState == FaultState.Alarm)
                {
                    newFaultState = FaultState.Acknowledged;
                }
            }

            // An unchanged state still reschedules. This picks up an edited BlinkCycle or
            // AcknowledgedBlinkCycle, or restarts blinking that was cancelled.
            if (newFaultState == oldFaultState)
            {
                if (newFaultState != FaultState.Off)
                {
                    // If we already have the correct blinking pattern set, then do nothing, otherwise update it.
                    ScheduleBlinking();
                }
                
                return;
            }

            if (newFaultState == FaultState.Off)
            {
                UnscheduleBlinking();
                // Outputs are written only when they are currently true, so a transition to Off
                // does not send redundant false values.
                if (BlinkOutput.HasValue && BlinkOutput.Value)
                {
                    BlinkOutput.Value = false;
                }

                if (ConstantAlarmOutput.HasValue && ConstantAlarmOutput.Value)
                {
                    ConstantAlarmOutput.Value = false;
                }
            }
            else if (newFaultState == FaultState.Alarm)
            {
                // A repeated fault edge while acknowledged does not bring back the alarm blink
                // rate. Only Off (fault cleared, deactivation, restart or reinitialize) leaves the
                // acknowledged state.
                if (oldFaultState == FaultState.Acknowledged)
                {
                    // Do not change anything. Because when in active acknowledged mode, we can't show the opposite, that means that we need to stay in acknowledged mode
                    // till the fault is explecitly overiden by a reset.
                    newFaultState = FaultState.Acknowledged;
                }
                else
                {
                    ScheduleBlinking();
                    BlinkOutput.Value = true;
                    ConstantAlarmOutput.Value = true;
                }
            }
            else if (newFaultState == FaultState.Acknowledged)
            {
                // Switching from Alarm to Acknowledged replaces the schedule with the acknowledged
                // cycle, the optical output restarts from true and the acoustic output is silenced.
                ScheduleBlinking();
                BlinkOutput.Value = true;
                ConstantAlarmOutput.Value = false;
            }

            oldFaultState = newFaultState;
        }

        /// <summary>
        /// Starts up the node.
        /// </summary>
        public override void Startup()
        {
            if (BlinkCycle.HasValue)
            {
                initalBlinkCycleValue = BlinkCycle.Value;
            }

            if (AcknowledgedBlinkCycle.HasValue)
            {
                initalAcknowlegdedCycleValue = AcknowledgedBlinkCycle.Value;
            }

            // Execute runs at startup only when every value it reads is present. This avoids
            // reading inputs that have no value.
            if (Active.HasValue && AlarmInput.HasValue && BlinkCycle.HasValue && AcknowledgedBlinkCycle.HasValue)
            {
                Execute();
            }
        }

        private bool HandleBaseTimingInputs()
        {
            if (Active.Value && Active.WasSet)
            {
                // On activation the state is taken from the current fault level rather than its
                // edge, so a fault already present when activated raises the alarm.
                if (AlarmInput.Value)
                {
                    newFaultState = FaultState.Alarm;
                }
                else
                {
                    newFaultState = FaultState.Off;
                }

                return true;
            }

            if (!Active.Value && Active.WasSet)
            {
                newFaultState = FaultState.Off;
                return true;
            }

            if (Active.Value && Reinitialize != null && Reinitialize.HasValue && Reinitialize.Value
                && Reinitialize.WasSet)
            {
                // Restart and Reinitialize both return to Off. An active fault only raises the
                // alarm again on its next edge.
                newFaultState = FaultState.Off;
                ReinitializeValues();
                return true;
            }

            if (Active.Value && Restart != null && Restart.HasValue && Restart.Value && Restart.WasSet)
            {
                newFaultState = FaultState.Off;
                return true;
            }

            return false;
        }

        private void ReinitializeValues()
        {
            if (initalBlinkCycleValue.HasValue)
            {
                BlinkCycle.Value = initalBlinkCycleValue.Value;
            }

            if (initalAcknowlegdedCycleValue.HasValue)
            {
                AcknowledgedBlinkCycle.Value = initalAcknowlegdedCycleValue.Value;
            }
        }

        private void UnscheduleBlinking()
        {
            // The same lock is taken again through ScheduleBlinking. This is allowed because the
            // Monitor lock used by lock is reentrant.
            lock (syncObject)
            {
                // If we are scheduled, then cancel the schedule.
                if (currentSchedulerId != null)
                {
                    // The cycle is cleared together with the token, so a later ScheduleBlinking
                    // does not compare against a stale duration.
                    scheduledBlinkingCycle = null;
                    schedulerService.Remove(currentSchedulerId);
                    currentSchedulerId = null;
                }
            }
        }

        private void ScheduleBlinking()
        {
            lock (syncObject)
            {
                if (currentSchedulerId != null)
                {
                    // If we are already beeing scheduled for the same duration, then just leave it.
                    if (scheduledBlinkingCycle.Equals(GetCurrentBlinkingCycle()))
                    {
                        return;
                    }

                    // If the operating mode has changed, then cancel the current schedule and reschedule it with the new operating mode.
                    UnscheduleBlinking();
                }

                // Schedule the new blinking cycle.
                scheduledBlinkingCycle = GetCurrentBlinkingCycle();
                // The first toggle comes one cycle after scheduling, and the caller has already
                // set the output to true.
                currentSchedulerId = schedulerService.InvokeIn(scheduledBlinkingCycle.Value, Blink);
            }
        }

        private void Blink()
        {
            // A missing output value is treated as false, so the first toggle produces true.
            BlinkOutput.Value = !BlinkOutput.HasValue || !BlinkOutput.Value;

            // Blink reschedules itself unconditionally. The chain stops only when
            // UnscheduleBlinking removes the pending token.
            lock (syncObject)
            {
                // Schedule the new invokation.
                scheduledBlinkingCycle = GetCurrentBlinkingCycle();
                currentSchedulerId = schedulerService.InvokeIn(scheduledBlinkingCycle.Value, Blink);
            }
        }

        private TimeSpan GetCurrentBlinkingCycle()
        {
            switch (newFaultState)
            {
                case FaultState.Alarm:
                    return BlinkCycle.Value;
                case FaultState.Acknowledged:
                    return AcknowledgedBlinkCycle.Value;
                default:
                    // In the Off state this returns a zero span. ScheduleBlinking is not called
                    // for Off from Execute.
                    return default(TimeSpan);
            }
        }

        private enum FaultState
        {
            Off,
            Alarm,
            Acknowledged
        }

        #endregion
    }
}
