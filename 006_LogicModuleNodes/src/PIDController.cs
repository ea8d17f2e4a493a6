using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using System;

namespace LogicModule.Nodes
{
    /// <summary>
    /// Class that computes the PID controller.
    /// </summary>
    public class PIDController : PIController
    {
        /// <summary>
        /// Adds a lead time, the derivative time constant. Its one second minimum matches that of
        /// ResetTime.
        /// </summary>
        public PIDController(INodeContext context)
            : base(context)
        {
            // PARAMETERS
            LeadTime = TypeService.CreateTimeSpan("TIMESPAN", "LeadTime", TimeSpan.FromMinutes(30));
            LeadTime.MinValue = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Gets or sets the LeadTime parameter.
        /// </summary>
        [Parameter(IsDefaultShown = true, DisplayOrder = 7)]
        public TimeSpanValueObject LeadTime { get; private set; }


        /// <summary>
        /// Gets or sets the LastProportionalTerm Parameter.
        /// </summary>
        /// <value>
        /// The proportional term of the last calculation.
        /// </value>
        protected double? LastProportionalTerm { get; private set; }
        
        /// <summary>
        /// Computes the output based on the inputs and parameters
        /// </summary>
        protected override void  ComputeOutput()
        {
            // Get the current time
            DateTime now = SchedulerService.Now;

            // Calculate Kc
            double kc = 100 / ProportionalBand.Value;

            // Calculate the integral gain
            double integralGain = kc / ResetTime.Value.TotalSeconds;

            // Calculate the derivative gain
            double derivativeGain = kc * LeadTime.Value.TotalSeconds;

            // Get the input error (how far we are of the target)
            double error = SetPoint.Value - Input.Value;
            
            // Default integral of the error
            double errorSum = 0;

            // Default derivative constant
            double derivative = 0;

            // Get the evolution of the proportional term
            double lastProportionalTermChange = LastProportionalTerm == null ? 0 : error - LastProportionalTerm.Value;

            // If it is not the first calculation, we can calculate the integral of the error
            if (LastExecution != null)
            {
                // Calculate the elapsed time between our calulations
                double elapsedTime = (now - LastExecution.Value).TotalSeconds;

                // Calculate the integral limit with antiwindup error
                double maxErrorSum = 100 / integralGain;

                // Calculates the new error sum using euler integration (http://en.wikipedia.org/wiki/Euler_method)
                errorSum = Clamp(ErrorSum + elapsedTime * error, -maxErrorSum, maxErrorSum);

                // Two computations at the same scheduler time would divide by zero. The derivative
                // stays 0 in that case.
                if (!elapsedTime.Equals(0))
                {
                    derivative = lastProportionalTermChange / elapsedTime;
                }
            }

            // Calculate the PID response to the input
            double response = Clamp((kc * error) + (integralGain * errorSum) + (derivativeGain * derivative), -100, 100);

            // Save the new error sum
            ErrorSum = errorSum;

            // Set the new last proportional term
            LastProportionalTerm = error;

            // Save the output
            Output.Value = response;

            // Store the time for the next iteration
            LastExecution = now;
        }
    }
}
