using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using System;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Class HeaterCoolerController.
    /// </summary>
    public class HeaterCoolerController : PIController
    {
        /// <summary>
        /// Builds on the PI node: the error sign follows ControlMode, the output stays in 0..100
        /// and a PWM boolean output is driven from it. The base constructor creates the shared
        /// inputs and services first, so TypeService is usable here.
        /// </summary>
        public HeaterCoolerController(INodeContext context)
            : base(context)
        {
            // Validate parameter
            context.ThrowIfNull("context");

            PulseWidthModulation = TypeService.CreateBool("BINARY", "PulseWidthModulation");

            string[] allowedControlMode = new[] { LogicModule.Nodes.ControlMode.Heat, LogicModule.Nodes.ControlMode.Cool };
            ControlMode = TypeService.CreateEnum("ControlModeType", "ControlMode", allowedControlMode, LogicModule.Nodes.ControlMode.Heat);

            PulseWidth = TypeService.CreateTimeSpan("TIMESPAN", "PulseWidth", new TimeSpan(0, 15, 0));
            PulseWidth.MinValue = new TimeSpan(0, 1, 0);

            IsActive = TypeService.CreateBool("BINARY", "IsActive", false);

            //Override Output
            Output.MinValue = 0;
        }

        /// <summary>
        /// Gets the pulse width modulated output.
        /// </summary>
        [Output(IsDefaultShown = false, DisplayOrder = 3)]
        public BoolValueObject PulseWidthModulation { get; private set; }

        /// <summary>
        /// Gets the control mode parameter.
        /// </summary>
        [Parameter(IsDefaultShown = true, DisplayOrder = 4)]
        public EnumValueObject ControlMode { get; protected set; }

        [Output(IsDefaultShown = false, DisplayOrder = 5)]
        public BoolValueObject IsActive { get; private set; }

        /// <summary>
        /// Gets the pulse width parameter.
        /// </summary>
        [Parameter(IsDefaultShown = false, DisplayOrder = 14)]
        public TimeSpanValueObject PulseWidth { get; private set; }

        public override void Execute()
        {
            // Handle the change on the Enabled input
            if (Enabled.WasSet)
            {
                // Both branches fire only on an edge. Repeating the same Enabled value does
                // nothing.
                if (Enabled.Value && !IsEnabled) //Enable
                {
                    IsEnabled = true;
                }
                else if (!Enabled.Value && IsEnabled) //Disable
                {
                    // Unschedule timeout
                    UnscheduleTimeout();

                    // Set output to zero
                    Output.Value = 0;

                    // Set the timeout output to false
                    TimeoutSignal.Value = false;

                    // Reset is active
                    IsActive.Value = false;

                    // Reset state
                    ErrorSum = 0;
                    // Clearing LastExecution makes the next computation skip the integral step, so
                    // no elapsed time is counted across the disabled period.
                    LastExecution = null;

                    // Update output
                    SetPulseWidthModOutput(Output.Value);
                    
                    // Stops further execution
                    IsEnabled = false;
                    // Returning skips the rest of this frame, so no output is computed in the same
                    // pass.
                    return;
                }
            }

            if (IsEnabled)
            {
                if (SetPoint.HasValue && Input.HasValue)
                {
                    double difference =
                        (string)ControlMode == LogicModule.Nodes.ControlMode.Heat
                            ? SetPoint.Value - Input.Value
                            : Input.Value - SetPoint.Value;

                        // Activate the heater/cooler if it was not started yet and the set point is reached/exceeded
                    if (!IsActive.Value && difference >= 0)
                    {
                        IsActive.Value = true;
                    }

                        // Shutdown the heater/cooler if it is started and the set point has been changed and the input value is differing from it between the threshold in the right (heater) or left (cooler) direction
                    if (IsActive.Value && SetPointHasChanged() && difference < 0)
                    {
                        IsActive.Value = false;
                    }
                }

                // A restart clears the integral and the timestamp, so the next computation starts
                // without integral history.
                if(IsEnabled && Restart != null && Restart.WasSet && Restart.HasValue && Restart.Value)
                {
                    ErrorSum = 0;
                    LastExecution = null;
                }

                //Calculate new output
                if (IsEnabled && (Input.WasSet || SetPoint.WasSet) && Input.HasValue && SetPoint.HasValue)
                    {
                    // Since the input has been set, restart the timeout
                        if (Input.WasSet)
                        {
                            // Clearing first keeps a stale timeout from firing during the
                            // computation.
                            UnscheduleTimeout();
                            TimeoutSignal.Value = false;
                        }

                        ComputeOutput();

                        if (Input.WasSet)
                        {
                            // The timeout restarts only on a new measurement. A change to SetPoint
                            // alone does not extend it.
                            ScheduleTimeout();
                        }

                    // Update output
                    SetPulseWidthModOutput(Output.Value);
                }
            }
        }
        
        /// <summary>
        /// Computes the output based on the inputs and parameters
        /// </summary>
        protected override void ComputeOutput()
        {
            // Get the current time
            DateTime now = SchedulerService.Now;

            // Calculate Kc
            double kc = 100 / ProportionalBand.Value;

            // Calculate the integral gain
            double integralGain = kc / ResetTime.Value.TotalSeconds;

            // Get the input error (how far we are of the target)
            double error =
                (string)ControlMode == LogicModule.Nodes.ControlMode.Heat
                    ? SetPoint.Value - Input.Value
                    : Input.Value - SetPoint.Value;

            // Default integral of the error
            double errorSum = 0;

            // If it is not the first calculation, we can calculate the integral of the error
            if (LastExecution != null)
            {
                // Calculate the elapsed time between our calulations
                double elapsedTime = (now - LastExecution.Value).TotalSeconds;

                // Calculate the integral limit with antiwindup error
                double maxErrorSum = 100 / integralGain;

                // Calculates the new error sum using euler integration (http://en.wikipedia.org/wiki/Euler_method)
                errorSum = Clamp(ErrorSum + elapsedTime * error, -maxErrorSum, maxErrorSum);
            }

            // Calculate the PI response to the input
            double response = Clamp(kc*error + integralGain*errorSum, 0, 100);

            // When the heater/cooler are started, we let it work even more or less than the error, but when it is not active we set the output to zero in case
            if (IsActive.Value && (response != 0 || error > 0))
            {
                    // Save the output
                    Output.Value = response;

                    // Save the new error sum
                    ErrorSum = errorSum;
            }
            else
            {
                // Reset output
                Output.Value = 0;

                // Reset errorsum
                ErrorSum = 0;
            }

            // Store the time for the next iteration
            LastExecution = now;
        }

        /// <summary>
        /// A timeout in Continue or Fallback mode changes the output, so the PWM output follows it.
        /// </summary>
        protected override void OnTimeout()
        {
            base.OnTimeout();
            SetPulseWidthModOutput(Output.Value);
        }

        protected void SetPulseWidthModOutput(double outputValue)
        {
            //Unschedule previous pulse modulation
            UnschedulePwm();

            //Calculate next state for PwmModOutput
            bool newPwmModOutput = 100.0 * (SchedulerService.Now.Ticks % PulseWidth.Value.Ticks) / PulseWidth.Value.Ticks < outputValue;

            //Set modulated output
            if (!PulseWidthModulation.HasValue || (newPwmModOutput != PulseWidthModulation.Value))
            {
                PulseWidthModulation.Value = newPwmModOutput;
            }

            //Schedule new switch of PwmModOutput
            if (!outputValue.IsCloseTo(100, 1E-14) &&
                !outputValue.IsCloseTo(0, 1E-14))
            {
                SchedulePwm();
            }
        }

        private SchedulerToken pwmSwitchToken;

        private void SchedulePwm(TimeSpan t)
		{
			pwmSwitchToken = SchedulerService.InvokeIn(t, SwitchPwm);
        }

        private void SchedulePwm()
        {
            // Unschedule potentially pending PWM cycle
            UnschedulePwm();

            // Only schedule Pwm switching if Pwm is currently on
            if (PulseWidthModulation.Value)
            {
                // The off switch is placed output/100 of a pulse width after now, not after the
                // period start. At 40% and 15 minutes that is 6 minutes.
                long offPwmTimeAfterNow = (long) Math.Round(Output.Value/100*PulseWidth.Value.Ticks);
                SchedulePwm(TimeSpan.FromTicks(offPwmTimeAfterNow));
            }
            //No need to Schedule Switch if Pwm is already off since that is already the target state with the current Output
            else
            {
                // Ticks left until the next period boundary. At 6 minutes into a 15 minute period
                // that is 9 minutes.
                long onPwmTime = PulseWidth.Value.Ticks -SchedulerService.Now.Ticks % PulseWidth.Value.Ticks;
                SchedulePwm(TimeSpan.FromTicks(onPwmTime));
            }
        }

        /// <summary>
        /// A scheduler callback that toggles the output and books the next switch. Each switch
        /// replaces the token, so only one switch is ever pending.
        /// </summary>
        private void SwitchPwm()
        {
            PulseWidthModulation.Value = !PulseWidthModulation.Value;
            SchedulePwm();
        }

        private void UnschedulePwm()
        {
            if (pwmSwitchToken != null)
            {
                SchedulerService.Remove(pwmSwitchToken);
                pwmSwitchToken = null;
            }
        }

        private double? lastSetPoint;

        /// <summary>
        /// Reports true only on a frame where SetPoint was set to a value different from the last
        /// one seen. The first set after start always counts as a change.
        /// </summary>
        private bool SetPointHasChanged()
        {
            if (!SetPoint.WasSet)
            {
                return false;
            }

            if (!lastSetPoint.HasValue)
            {
                lastSetPoint = SetPoint.Value;
                return true;
            }

            if (SetPoint.Value.Equals(lastSetPoint.Value))
            {
                return false;
            }
            
            lastSetPoint = SetPoint.Value;
            return true;
        }
    }
}
