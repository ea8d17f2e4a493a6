/*
 * A persistent up/down counter node. The count is not held in a field but stored in the
 * persistence service under one key as an invariant-culture string. GetCurrentValue reads it and
 * falls back to StartValue when nothing is stored or the service throws CommunicationException.
 * Execute first lets HandleBaseInputs deal with activation, Reinitialize and Restart; otherwise a
 * true Increment or Decrement moves the count by one, saturating at the int limits, and stores it.
 * Startup records the configured StartValue and AlarmValue so Reinitialize can restore them, and
 * Alarm is true once the count reaches AlarmValue.
 */
using System;
using System.Globalization;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public class Counter : LogicNodeBase, IReinitializable
    {
        /// <summary>
        /// Changing this key makes counts stored under the old key unreachable, so counters would
        /// restart from StartValue.
        /// </summary>
        private const string PersistenceKey = "currentCounterValue";

        private readonly ITypeService typeService;
        private readonly IPersistenceService persistenceService;

        /// <summary>
        /// Captured in Startup; null when the value had none then, in which case ReinitializeValues
        /// leaves that value as it is.
        /// </summary>
        private int? initalStartValue;
        private int? initalAlarmValue;

        public Counter(INodeContext context)
            : base(context)
        {
            context.ThrowIfNull("context");
            typeService = context.GetService<ITypeService>();
            persistenceService = context.GetService<IPersistenceService>();
            IncrementInput = typeService.CreateBool("BINARY", "Increment", false);
            DecrementInput = typeService.CreateBool("BINARY", "Decrement", false);
            Active = typeService.CreateBool("BINARY", "Active", true);
            StartValue = typeService.CreateInt("INTEGER", "StartValue", 0);
            AlarmValue = typeService.CreateInt("INTEGER", "AlarmValue", 100);
            AlarmValue.MinValue = 1;
            // Restart and Reinitialize are not assigned in this constructor; HandleBaseInputs
            // null-checks them before use.
            this.CreateRestartAndReinitializeInputs(typeService);
            Output = typeService.CreateInt("INTEGER", "Output");
            Alarm = typeService.CreateBool("BINARY", "Alarm", false);
        }

        [Input(DisplayOrder = 1, InitOrder = 1)]
        public BoolValueObject IncrementInput { get; private set; }

        [Input(DisplayOrder = 2, InitOrder = 1)]
        public BoolValueObject DecrementInput { get; private set; }

        [Input(DisplayOrder = 3, InitOrder = 1, IsInput = false)]
        public IntValueObject StartValue { get; private set; }

        [Input(DisplayOrder = 4, InitOrder = 1, IsInput = false)]
        public IntValueObject AlarmValue { get; private set; }

        [Input(DisplayOrder = 5, InitOrder = 1, IsDefaultShown = false, IsInput = false)]
        public BoolValueObject Active { get; private set; }

        [Input(DisplayOrder = 10, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Restart { get; set; }

        [Input(DisplayOrder = 12, InitOrder = 2, IsRequired = true)]
        public BoolValueObject Reinitialize { get; set; }

        [Parameter(DisplayOrder = 9, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasRestartInput { get; set; }

        [Parameter(DisplayOrder = 11, InitOrder = 1, IsDefaultShown = false)]
        public EnumValueObject HasReinitializeInput { get; set; }

        [Output(IsRequired = false, DisplayOrder = 1)]
        public IntValueObject Output { get; private set; }

        [Output(IsRequired = false, DisplayOrder = 2, IsDefaultShown = false)]
        public BoolValueObject Alarm { get; private set; }

        public override void Execute()
        {
            // A handled base input ends the call without counting, even if Increment or Decrement
            // was also set; outputs are refreshed only while Active.
            if (HandleBaseInputs())
            {
                if (Active.Value)
                {
                    var currentValue = GetCurrentValue();
                    Output.Value = currentValue;
                    Alarm.Value = currentValue >= AlarmValue.Value;
                }

                return;
            }

            var current = GetCurrentValue();
            if (Active.Value)
            {
                var persist = false;
                // Both inputs can fire in one call: from 5 the count goes to 6 and back to 5, and
                // 5 is still stored.
                if (IncrementInput.WasSet)
                {
                    if (IncrementInput.Value)
                    {
                        // checked turns wraparound into OverflowException, and the catch keeps
                        // current and persist unchanged; at Int32.MaxValue an increment leaves
                        // MaxValue.
                        try
                        {
                            current = checked(current + 1);
                            persist = true;
                        }
                        catch (OverflowException)
                        {
                            // Saturate at Int32.MaxValue
                        }
                    }
                }

                if (DecrementInput.WasSet)
                {
                    if (DecrementInput.Value)
                    {
                        try
                        {
                            current = checked(current - 1);
                            persist = true;
                        }
                        catch (OverflowException)
                        {
                            // Saturate at Int32.MinValue
                        }
                    }
                }

                // Output and Alarm change only after a successful store; if SetValue throws
                // CommunicationException they keep their old values, and the next read returns the
                // stored count.
                if (persist)
                {
                    try
                    {
                        persistenceService.SetValue(this, PersistenceKey, current.ToString(CultureInfo.InvariantCulture));
	                    Output.Value = current;
						Alarm.Value = current >= AlarmValue.Value;
                    }
                    catch (CommunicationException)
                    {
                    }
                }
            }
        }

        public override void Startup()
        {
            // Snapshot of the configured values that Reinitialize restores later.
            if (StartValue.HasValue)
            {
                initalStartValue = StartValue.Value;
            }

            if (AlarmValue.HasValue)
            {
                initalAlarmValue = AlarmValue.Value;
            }

            // Outputs are published only when Active is set and true, and Alarm only when
            // AlarmValue has a value.
            if (Active.HasValue && Active.Value)
            {
                int current = GetCurrentValue();
                Output.Value = current;
                if (AlarmValue.HasValue)
                {
                    Alarm.Value = current >= AlarmValue.Value;
                }
            }
        }

        private int GetCurrentValue()
        {
            string value = null;
            try
            {
                value = persistenceService.GetValue(this, PersistenceKey);
            }
            catch (CommunicationException)
            {
            }

            // For example, with nothing stored and StartValue 10 the count reads as 10.
            return value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : StartValue.Value;
        }

        /// <summary>
        /// Returns true when Execute must not count. Order matters: activation (Active newly set
        /// true) only republishes the stored count; Reinitialize and Restart act only while Active
        /// is true and when set true in this call.
        /// </summary>
        private bool HandleBaseInputs()
        {
            if (Active.WasSet && Active.Value)
            {
                return true;
            }

            if (Active.Value && (Reinitialize != null) && Reinitialize.HasValue && Reinitialize.Value &&
                Reinitialize.WasSet)
            {
                ReinitializeValues();
                // ReinitializeValues must run first so the reset stores the restored StartValue:
                // if it was 0 at startup and later 50, the count becomes 0.
                ResetToStartValue();
                return true;
            }

            if (Active.Value && (Restart != null) && Restart.HasValue && Restart.Value && Restart.WasSet)
            {
                ResetToStartValue();
                return true;
            }

            return false;
        }

        private void ResetToStartValue()
        {
            // A failed store is ignored, so the previously stored count stays in effect.
            try
            {
                persistenceService.SetValue(this, PersistenceKey, StartValue.Value.ToString(CultureInfo.InvariantCulture));
            }
            catch (CommunicationException)
            {
            }
        }

        private void ReinitializeValues()
        {
            if (initalStartValue != null)
            {
                StartValue.Value = (int)initalStartValue;
            }

            if (initalAlarmValue != null)
            {
                AlarmValue.Value = (int)initalAlarmValue;
            }
        }
    }
}
