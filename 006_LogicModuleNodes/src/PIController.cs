using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using System;
using System.Diagnostics.CodeAnalysis;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Class that computes the PI controller.
    /// </summary>
    public class PIController : LogicNodeBase
    {
        /// <summary>
        /// Creates the shared inputs, outputs and parameters. Restart and FallbackValue exist only
        /// while their enabling parameters select them.
        /// </summary>
        public PIController(INodeContext context)
        {
            // Validate parameter
            context.ThrowIfNull("context");

            // Get the services
            TypeService = context.GetService<ITypeService>();
            SchedulerService = context.GetService<ISchedulerService>();

            // Add dynamic inputs/outputs/parameters

            // INPUTS
            SetPoint = TypeService.CreateDouble("NUMBER", "SetPoint");
            Input = TypeService.CreateDouble("NUMBER", "Input");
            Enabled = TypeService.CreateBool("BINARY", "Enabled", true); // Input is enabled by default

            HasRestartInput = TypeService.CreateEnum("YES_NO_ENUM", "HasRestart", NodeHelperExtensions.YesNoEnum.AllowedValues, "No");
            HasRestartInput.ValueSet += new EventHandler<ValueChangedEventArgs>(delegate(object sender, ValueChangedEventArgs args) 
            { 
                // The Restart input is rebuilt only when the value really changes, so repeating
                // "Yes" keeps its current state.
                if(!args.NewValue.Equals(args.OldValue))
                    Restart = args.NewValue.Equals("Yes") ? TypeService.CreateBool("BINARY", "Restart", false) : null;
            });

            // OUTPUTS
            Output = TypeService.CreateDouble("FLOAT", "Output");
            // Values written outside -100..100 are clamped rather than rejected. Subclasses narrow
            // MinValue, as the heater/cooler does with 0.
            Output.OutOfRangeBehavior = OutOfRangeBehavior.Clamp;
            Output.MinValue = -100;
            Output.MaxValue = 100;

            TimeoutSignal = TypeService.CreateBool("BINARY", "TimeoutSignal");

            // PARAMETERS
            ProportionalBand = TypeService.CreateDouble("PERCENT", "ProportionalBand", 4);
            // The smallest positive float, which keeps 100 / ProportionalBand finite and positive.
            ProportionalBand.MinValue = 1.401298464324817E-45;
            ProportionalBand.MaxValue = 100;

            ResetTime = TypeService.CreateTimeSpan("TIMESPAN", "ResetTime", TimeSpan.FromMinutes(120));
            // A one second minimum keeps the integral gain, kc / seconds, finite.
            ResetTime.MinValue = TimeSpan.FromSeconds(1);

            Timeout = TypeService.CreateTimeSpan("TIMESPAN", "Timeout", TimeSpan.FromMinutes(60));
            Timeout.MinValue = TimeSpan.FromSeconds(1);

            string[] allowedTimeoutMode = new[] { LogicModule.Nodes.TimeoutMode.Continue, LogicModule.Nodes.TimeoutMode.Discontinue, LogicModule.Nodes.TimeoutMode.Fallback };
            TimeoutMode = TypeService.CreateEnum("TimeoutModeType", "TimeoutMode", allowedTimeoutMode, LogicModule.Nodes.TimeoutMode.Continue);

            TimeoutMode.ValueSet += new EventHandler<ValueChangedEventArgs>(delegate(object sender, ValueChangedEventArgs args)
            {
                // FallbackValue is created only on a transition into Fallback and dropped when
                // leaving it. Selecting Fallback again leaves the current value untouched.
                if (((string)args.NewValue == LogicModule.Nodes.TimeoutMode.Fallback) && ((string)args.OldValue != LogicModule.Nodes.TimeoutMode.Fallback))
                {
                    FallbackValue = TypeService.CreateDouble("PERCENT", "FallbackValue", 0);
                    FallbackValue.MinValue = 0;
                    FallbackValue.MaxValue = 100;
                }
                else if (((string)args.NewValue != LogicModule.Nodes.TimeoutMode.Fallback) && ((string)args.OldValue == LogicModule.Nodes.TimeoutMode.Fallback))
                {
                    FallbackValue = null;
                }
            });
        }

        /// <summary>
        /// Gets or sets the SetPoint input.
        /// </summary>
        [Input(IsDefaultShown = true, IsInput = true, DisplayOrder = 1)]
        public DoubleValueObject SetPoint { get; private set; }

        /// <summary>
        /// Gets or sets the Input input.
        /// </summary>
        [Input(IsDefaultShown = true, IsInput = true, DisplayOrder = 2)]
        public DoubleValueObject Input { get; private set; }

        /// <summary>
        /// Gets or sets the Enable input.
        /// </summary>
        [Input(IsDefaultShown = false, IsInput = false, DisplayOrder = 3)]
        public BoolValueObject Enabled { get; private set; }

        /// <summary>
        /// Gets or sets the Restart input.
        /// </summary>
        [Input(DisplayOrder = 10, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Restart { get; set; }

        /// <summary>
        /// Gets the Output Parameter.
        /// </summary>
        [Output(IsDefaultShown = true, DisplayOrder = 1, IsRequired = true)]
        public DoubleValueObject Output { get; private set; }

        /// <summary>
        /// Gets or sets the output that indicates an timeout has occured.
        /// </summary>
        [Output(IsDefaultShown = true, DisplayOrder = 2)]
        public BoolValueObject TimeoutSignal { get; private set; }

        /// <summary>
        /// Gets or sets the ProportionalBand parameter.
        /// </summary>
        [Parameter(IsDefaultShown = true, DisplayOrder = 5)]
        public DoubleValueObject ProportionalBand { get; private set; }

        /// <summary>
        /// Gets or sets the ResetTime parameter.
        /// </summary>
        [Parameter(IsDefaultShown = true, DisplayOrder = 6)]
        public TimeSpanValueObject ResetTime { get; private set; }

        [Parameter(DisplayOrder = 9, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasRestartInput { get; set; }

        /// <summary>
        /// Gets or sets the Timeuot mode parameter.
        /// </summary>
        [Parameter(IsDefaultShown = false, DisplayOrder = 11, InitOrder = 1)]
        public EnumValueObject TimeoutMode { get; private set; }

        /// <summary>
        /// Gets or sets the Timeout parameter.
        /// </summary>
        [Parameter(IsDefaultShown = false, DisplayOrder = 12)]
        public TimeSpanValueObject Timeout { get; private set; }

        [Parameter(IsDefaultShown = false, DisplayOrder = 13, InitOrder = 2)]
        public DoubleValueObject FallbackValue { get; private set; }

        internal double ErrorSum { get; set; }

        /// <summary>
        /// Gets the type service.
        /// </summary>
        /// <value>
        /// The type service.
        /// </value>
        [CLSCompliant(false)]
        protected ITypeService TypeService { get; private set; }

        /// <summary>
        /// Gets the scheduler service.
        /// </summary>
        /// <value>The scheduler service.</value>
        protected ISchedulerService SchedulerService { get; private set; }

        protected bool IsEnabled { get; set; }

        protected DateTime? LastExecution { get; set; }

        private SchedulerToken timeoutSchedulerToken;

        public override void Startup()
        {
            base.Startup();

            // The Enabled input defaults to true. If it has no value at startup, the node stays
            // disabled until an enable edge arrives.
            IsEnabled = Enabled.HasValue && Enabled.Value;
        }

        public override void Execute()
        {
            // Handle the change on the Enabled input
            if (Enabled.WasSet)
            {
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

                    // Reset state
                    Reset();

                    // Stops further execution
                    IsEnabled = false;
                    return;
                }
            }

            // The base class honours Restart even while disabled, because only the state is reset
            // and no output is produced.
            if(Restart != null && Restart.WasSet && Restart.HasValue && Restart.Value)
            {
                Reset();
            }

            if (IsEnabled)
            {
                //Calculate new output
                if ((Input.WasSet || SetPoint.WasSet) && Input.HasValue && SetPoint.HasValue)
                {
                    // Since the input has been set, restart the timeout
                    if (Input.WasSet)
                    {
                        UnscheduleTimeout();
                        TimeoutSignal.Value = false;
                    }

                    ComputeOutput();

                    if (Input.WasSet)
                    {
                        ScheduleTimeout();
                    }
                }
            }
        }

        /// <summary>
        /// Upper bound checked first. If min &gt; max, max is returned.
        /// </summary>
        protected static double Clamp(double value, double min, double max)
        {
            return value > max ? max : (value < min ? min : value);
        }

        /// <summary>
        /// Computes the output based on the inputs and parameters
        /// </summary>
        protected virtual void ComputeOutput()
        {
            // Get the current time
            DateTime now = SchedulerService.Now;

            // Calculate Kc
            double kc = 100 / ProportionalBand.Value;

            // Calculate the integral gain
            double integralGain = kc / ResetTime.Value.TotalSeconds;

            // Get the input error (how far we are of the target)
            double error = SetPoint.Value - Input.Value;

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
                errorSum = Clamp(ErrorSum + elapsedTime*error, -maxErrorSum, maxErrorSum);
            }

            // Calculate the PI response to the input
            double response = Clamp(kc*error + integralGain*errorSum, -100, 100);

            // Save the output
            Output.Value = response;

            // Save the new error sum
            ErrorSum = errorSum;

            // Store the time for the next iteration
            LastExecution = now;
        }

        /// <summary>
        /// Only one timeout is ever pending, because any earlier token is removed first.
        /// </summary>
        protected void ScheduleTimeout()
        {
            UnscheduleTimeout();
            timeoutSchedulerToken = SchedulerService.InvokeIn(Timeout.Value, OnTimeout);
        }

        protected void UnscheduleTimeout()
        {
            if (timeoutSchedulerToken != null)
            {
                SchedulerService.Remove(timeoutSchedulerToken);
                timeoutSchedulerToken = null;
            }
        }

        protected virtual void OnTimeout()
        {
            // A timeout that was already removed but still delivered is ignored.
            if(timeoutSchedulerToken == null)
            {
                return;
            }
            TimeoutSignal.Value = true;
            timeoutSchedulerToken = null;

            // Continue recomputes from the last Input and SetPoint, and the elapsed time grows the
            // integral.
            if (TimeoutMode.Value == LogicModule.Nodes.TimeoutMode.Continue)
            {
                ComputeOutput();
            }

            // If Fallback is selected but FallbackValue has no value, the output is left
            // unchanged.
            if (TimeoutMode.Value == LogicModule.Nodes.TimeoutMode.Fallback && FallbackValue.HasValue)
            {
                Output.Value = FallbackValue.Value;
            }

            // Continue and Fallback re-arm, so they repeat every Timeout period until a new Input
            // arrives. Discontinue fires once.
            if (TimeoutMode.Value != LogicModule.Nodes.TimeoutMode.Discontinue)
            {
                ScheduleTimeout();
            }
        }

        /// <summary>
        /// The next computation then uses only the proportional term (and the derivative in PID).
        /// </summary>
        private void Reset()
        {
            ErrorSum = 0;
            LastExecution = null;
        }
    }
}
