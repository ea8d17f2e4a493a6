/*
 * Raises Output when no new value arrives on Input within TimeLimit while the node is Active.
 * Every arming goes through SetWatchDog, which removes the pending scheduler entry and schedules
 * Bark after TimeLimit, so a fresh Input value restarts the countdown. Execute first lets
 * HandleBaseTimingInputs react to an Active change, Reinitialize or Restart. If one of those was
 * handled, the Input and TimeLimit checks are skipped for that cycle.
 */
using System;

using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public class Watchdog : LogicNodeBase, IReinitializable
    {
        private readonly ITypeService typeService;
        private readonly ISchedulerService schedulerService;

        /// <summary>
        /// TimeLimit captured at Startup and restored by Reinitialize; null if it had no value
        /// then.
        /// </summary>
        private TimeSpan? initalTimeLimitValue;

        /// <summary>
        /// The single pending Bark entry, or null when none is armed.
        /// </summary>
        private SchedulerToken watchDogToken;

        public Watchdog(INodeContext context)
        {
            context.ThrowIfNull("context");
            typeService = context.GetService<ITypeService>();
            schedulerService = context.GetService<ISchedulerService>();

            Input = typeService.CreateAny("ANY", "Input");
            
            // Default limit is one minute, with a 2-second minimum.
            TimeLimit = typeService.CreateTimeSpan("TIMESPAN", "TimeLimit", new TimeSpan(0, 0, 1, 0));
            TimeLimit.MinValue = new TimeSpan(0, 0, 0, 2);

            Active = typeService.CreateBool("BINARY", "Active", true);

            this.CreateRestartAndReinitializeInputs(typeService);

            Output = typeService.CreateBool("BINARY", "Output");
        }

        [Input(DisplayOrder = 1, InitOrder = 3, IsRequired = true)]
        public AnyValueObject Input { get; private set; }

        [Input(DisplayOrder = 2, InitOrder = 3, IsDefaultShown = true, IsInput = false)]
        public TimeSpanValueObject TimeLimit { get; private set; }

        [Input(DisplayOrder = 4, InitOrder = 1, IsDefaultShown = false, IsInput = false)]
        public BoolValueObject Active { get; private set; }

        [Input(DisplayOrder = 10, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Restart { get; set; }

        [Input(DisplayOrder = 12, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Reinitialize { get; set; }

        [Parameter(DisplayOrder = 9, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasRestartInput { get; set; }

        [Parameter(DisplayOrder = 11, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasReinitializeInput { get; set; }

        [Output(IsRequired = true, DisplayOrder = 1)]
        public BoolValueObject Output { get; private set; }

        public override void Execute()
        {
            if(this.HandleBaseTimingInputs())
            { 
                // We do not want to allow changes to property changes and new inputs at the same time.
                return;
            }

            // A new TimeLimit rearms with the new duration whether or not Active is true; Bark
            // still checks Active when it fires.
            if (this.TimeLimit.WasSet)
            {
                this.SetWatchDog();
            }
            else if (this.Active.Value && this.Input.WasSet)
            {
                this.SetWatchDog();
            }
        }

        public override void Startup()
        {
            if (TimeLimit.HasValue)
            {
                this.initalTimeLimitValue = TimeLimit.Value;
            }

            // Arm at startup only if the node is active.
            if (this.Active.HasValue && this.Active.Value)
            {
                this.SetWatchDog();
            }
        }

        /// <summary>
        /// Returns true when it handled a control input, checked in priority order: an Active
        /// change (arm or cancel), then Reinitialize, then Restart. Only the first match acts in a
        /// cycle. Reinitialize and Restart need Active true and a true value set in this cycle.
        /// </summary>
        private bool HandleBaseTimingInputs()
        {
            if (Active.WasSet)
            {
                if (Active.Value)
                {
                    this.SetWatchDog();
                }
                else
                {
                    this.CancelWatchDog();
                }

                return true;
            }
            
            if (this.Active.Value && Reinitialize != null &&
                Reinitialize.HasValue && Reinitialize.Value && Reinitialize.WasSet)
            {
                this.ReinitializeValues();
                this.SetWatchDog();

                return true;
            }
            
            if (this.Active.Value && Restart != null &&
                Restart.HasValue && Restart.Value && Restart.WasSet)
            {
                SetWatchDog();
                
                return true;
            }

            return false;
        }
        
        private void CancelWatchDog()
        {
            if (this.watchDogToken != null)
            {
                schedulerService.Remove(watchDogToken);
                this.watchDogToken = null;
            }
        }

        private void SetWatchDog()
        {
            this.CancelWatchDog();

            // If the scheduler throws InvalidOperationException, the error is swallowed and no
            // entry is armed. When TimeLimit has no value, nothing is armed either.
            try
            {
                if (TimeLimit.HasValue)
                {
                    this.watchDogToken = schedulerService.InvokeIn(TimeLimit.Value, Bark);
                }
            }
            catch (InvalidOperationException)
            { }
        }

        private void Bark()
        {
            // Checked again when the timer fires, because Active may have changed since arming.
            if (this.Active.Value)
            {
                Output.Value = true;
            }
        }
        
        private void ReinitializeValues()
        {
            if (initalTimeLimitValue != null)
            {
                this.TimeLimit.Value = this.initalTimeLimitValue.Value;
            }
        }
    }
}
