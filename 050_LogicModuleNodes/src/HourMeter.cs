/*
 * Accumulates how long the boolean Input has been true while the node is Active, and keeps the
 * running total in the persistence service as a tick count so it survives restarts. Startup reads
 * the stored total and arms two scheduler timers. Each Execute, each CycleTime tick and the alarm
 * deadline all lead into PersistCycle, which adds the time elapsed since lastUpdateTime, writes
 * Output and AlarmOutput, stores the new total and rearms both timers. lastUpdateTime is the
 * shared state that marks an open counting interval, and Restart or Reinitialize zero the stored
 * total before that cycle runs.
 */
using System;
using System.Globalization;

using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public class HourMeter : LogicNodeBase, IReinitializable
    {
        /// <summary>
        /// Key under which the total is stored, as a tick count in invariant-culture text.
        /// </summary>
        private const string PersistenceKey = "currentHourmeterValue";

        private readonly ITypeService typeService;
        private readonly ISchedulerService schedulerService;
        private readonly IPersistenceService persistanceService;

        /// <summary>
        /// Values of CycleTime and AlarmValue captured at Startup and restored by Reinitialize;
        /// null when the input had no value at that time.
        /// </summary>
        private TimeSpan? initalPersistingRateValue;
        private TimeSpan? initialAlarmValue;

        /// <summary>
        /// Pending scheduler entries are held so that each can be removed before a replacement is
        /// scheduled, leaving at most one of each kind pending.
        /// </summary>
        private SchedulerToken currentSchedulerToken;
        private SchedulerToken alarmSchedulerToken;

        /// <summary>
        /// UTC moment from which running time has not yet been added to the stored total; null
        /// while Input is false or the node is inactive, so no time accrues then.
        /// </summary>
        private DateTime? lastUpdateTime;

        /// <summary>
        /// Last total read or written, returned by GetUpTime when the persistence read throws.
        /// </summary>
        private TimeSpan? lastKnownUpTime;

        public HourMeter(INodeContext context)
                : base(context) 
        {
            context.ThrowIfNull("context");
            typeService = context.GetService<ITypeService>();
            schedulerService = context.GetService<ISchedulerService>();
            persistanceService = context.GetService<IPersistenceService>();
           
            Input = typeService.CreateBool("BINARY", "Input");
            // Defaults are a save every 10 minutes and an alarm at 3000 hours (0 days, 3000
            // hours), both with a 2-second minimum.
            CycleTime = typeService.CreateTimeSpan("TIMESPAN", "CycleTime", new TimeSpan(0, 0, 10, 0));
            CycleTime.MinValue = new TimeSpan(0, 0, 0, 2);
            
            AlarmValue = typeService.CreateTimeSpan("TIMESPAN", "AlarmValue", new TimeSpan(0, 3000, 0, 0));
            AlarmValue.MinValue = new TimeSpan(0, 0, 0, 2);

            Active = typeService.CreateBool("BINARY", "Active", true);
            
            this.CreateRestartAndReinitializeInputs(typeService);

            Output = typeService.CreateTimeSpan("TIMESPAN", "Output");
            AlarmOutput = typeService.CreateBool("BINARY", "Alarm");
        }

        [Input(DisplayOrder = 1, InitOrder = 3, IsRequired = true)]
        public BoolValueObject Input { get; private set; }

        [Input(DisplayOrder = 2, InitOrder = 3, IsDefaultShown = true, IsInput = false)]
        public TimeSpanValueObject CycleTime { get; private set; }

        [Input(DisplayOrder = 3, InitOrder = 3, IsDefaultShown = true, IsInput = false)]
        public TimeSpanValueObject AlarmValue { get; private set; }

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
        public TimeSpanValueObject Output { get; private set; }

        [Output(DisplayOrder = 2, IsDefaultShown = true)]
        public BoolValueObject AlarmOutput { get; private set; }

        public override void Execute()
        {
            // Restart and Reinitialize run first so that the cycle below reads the zeroed total.
            // PersistCycle then books the interval that ended with this change. If Input goes
            // false after running since 10:00 and it is now 10:20, the 20 minutes are added and
            // the interval is closed. When Input goes true, nothing is added and counting starts
            // now.
            this.HandleBaseTimingInputs();
            this.PersistCycle();
        }

        public override void Startup()
        {
            if (this.CycleTime.HasValue)
            {
                // Keep the configured values so that ReinitializeValues can restore them later.
                this.initalPersistingRateValue = this.CycleTime.Value;
            }

            if (this.AlarmValue.HasValue)
            {
                this.initialAlarmValue = this.AlarmValue.Value;
            }

            TimeSpan currentHourMeterValue = GetUpTime();

            // Open an interval only if the meter is running right now, because the stored total
            // already holds all earlier time.
            if (Active.HasValue && Active.Value && Input.HasValue && Input.Value)
            {
                this.lastUpdateTime = schedulerService.Now.ToUniversalTime();
            }
            else
            {
                this.lastUpdateTime = null;
            }

            // Outputs and timers are set only when Active and AlarmValue have values, because
            // SetOutputs and the timers read those values directly.
            if (Active.HasValue && AlarmValue.HasValue)
            {
                this.SetOutputs(currentHourMeterValue);

                if (CycleTime.HasValue && AlarmValue.HasValue)
                {
                    this.SetPersistenceTimer();
                    this.SetAlarmTimer(currentHourMeterValue);
                }
            }
        }

        /// <summary>
        /// Replaces any pending periodic save with one due CycleTime from now, but only while
        /// counting. A stopped meter schedules nothing until the next Execute.
        /// </summary>
        private void SetPersistenceTimer()
        {
            if (this.currentSchedulerToken != null)
            {
                schedulerService.Remove(this.currentSchedulerToken);
                this.currentSchedulerToken = null;
            }

            if (Active.Value && Input.HasValue && Input.Value)
            {
                currentSchedulerToken = schedulerService.InvokeIn(this.CycleTime.Value, PersistCycle);
            }
        }

        /// <summary>
        /// Schedules a wake-up for the moment the running total will reach AlarmValue. With
        /// AlarmValue at 3000 h and a total of 2999 h 30 min, the timer fires in 30 minutes. Once
        /// the total is at or past the limit, or the meter is stopped, no timer is set.
        /// </summary>
        private void SetAlarmTimer(TimeSpan currentHourMeterValue)
        {
            if (this.alarmSchedulerToken != null)
            {
                schedulerService.Remove(this.alarmSchedulerToken);
                this.alarmSchedulerToken = null;
            }

            if (Active.Value && Input.HasValue && Input.Value)
            {
                if (this.AlarmValue.Value.CompareTo(currentHourMeterValue) > 0)
                {
                    TimeSpan alarmTimespan = this.AlarmValue.Value.Subtract(currentHourMeterValue);

                    alarmSchedulerToken = schedulerService.InvokeIn(alarmTimespan, AlarmAction);
                }
            }
        }

        /// <summary>
        /// Runs a full cycle so the total is brought up to date before SetOutputs compares it with
        /// AlarmValue.
        /// </summary>
        private void AlarmAction()
        {
            this.PersistCycle();
        }

        private void PersistCycle()
        {
            // New total is the stored total plus the time since lastUpdateTime. The timers are
            // rearmed last so they use the updated total and the new counting state.
            TimeSpan totalHourMeterUptime = this.UpdateHourMeter(this.GetUpTime());
            this.SetOutputs(totalHourMeterUptime);
            this.Persist(totalHourMeterUptime);
            this.SetPersistenceTimer();
            this.SetAlarmTimer(totalHourMeterUptime);
        }

        /// <summary>
        /// Adds the elapsed time of the open interval, then either reopens the interval at now or
        /// closes it, so the next call counts from this moment. With a stored 5 h, lastUpdateTime
        /// 08:00 and now 08:10, the result is 5 h 10 min.
        /// </summary>
        private TimeSpan UpdateHourMeter(TimeSpan currentValue)
        {
            TimeSpan newValue;

            if (this.lastUpdateTime != null)
            {
                var diff = schedulerService.Now.ToUniversalTime().Subtract(this.lastUpdateTime.Value);
                newValue = currentValue.Add(diff);
            }
            else
            {
                newValue = currentValue;
            }

            if (Active.Value && Input.HasValue && Input.Value)
            {
                this.lastUpdateTime = schedulerService.Now.ToUniversalTime();
            }
            else
            {
                this.lastUpdateTime = null;
            }

            return newValue;
        }

        private void Persist(TimeSpan value)
        {
            // The cache is updated before the write, so a later failed read still returns this
            // total. A CommunicationException on write is swallowed, and the value is then kept
            // only in memory.
            this.lastKnownUpTime = value;
            try
            {
                persistanceService.SetValue(this, PersistenceKey, value.Ticks.ToString(CultureInfo.InvariantCulture));
            }
            catch (CommunicationException)
            { }
        }

        private void SetOutputs(TimeSpan currentHourMeterValue)
        {
            // Outputs follow the total while Active is true, or in the cycle where Active was just
            // set.
            if (Active.Value || this.Active.WasSet)
            {
                Output.Value = currentHourMeterValue;

                // Alarm turns on at or above AlarmValue; it is written false only when it
                // currently holds true, so an unset output stays unset.
                if (currentHourMeterValue.CompareTo(this.AlarmValue.Value) >= 0)
                {
                    AlarmOutput.Value = true;
                }
                else
                {
                    if (this.AlarmOutput.HasValue && AlarmOutput.Value)
                    {
                        AlarmOutput.Value = false;
                    }
                }
            }
        }

        private void HandleBaseTimingInputs()
        {
            // Both actions need Active true and a true value that arrived in this cycle. Each
            // clears the open interval and stores zero, and Reinitialize also restores the startup
            // settings.
            if (this.Active.Value && Reinitialize != null &&
                Reinitialize.HasValue && Reinitialize.Value && Reinitialize.WasSet)
            {
                this.lastUpdateTime = null;
                this.ReinitializeValues();
                this.Persist(new TimeSpan(0));
            }

            if (this.Active.Value && Restart != null &&
                Restart.HasValue && Restart.Value && Restart.WasSet)
            {
                this.lastUpdateTime = null;
                this.Persist(new TimeSpan(0));
            }
        }

        private void ReinitializeValues()
        {
            if (initalPersistingRateValue != null)
            {
                this.CycleTime.Value = this.initalPersistingRateValue.Value;
            }

            if (this.initialAlarmValue != null)
            {
                this.AlarmValue.Value = this.initialAlarmValue.Value;
            }
        }

        private TimeSpan GetUpTime()
        {
            string rawValue = null;
            try
            {
                rawValue = persistanceService.GetValue(this, PersistenceKey);    
            }
            catch(CommunicationException)
            {
                // A failed read falls back to the last total known to this node.
                if (this.lastKnownUpTime.HasValue)
                {
                    return this.lastKnownUpTime.Value;
                }
            }
            
            long ticks;
            // A missing or unreadable value, or a failed read with no earlier total, starts the meter at zero.
            if (!long.TryParse(rawValue, out ticks))
            {
                ticks = 0;
            }

            // Cache the parsed total for the fallback in the catch block above.
            this.lastKnownUpTime = TimeSpan.FromTicks(ticks);
            return TimeSpan.FromTicks(ticks);
        }
    }
}
