/*
 * Delays a binary input before passing it to the output, using one delay for rising values and
 * another for falling ones. Each new input cancels any pending scheduled write and then sets the
 * output at once (zero delay) or schedules it. For example, with OnDelayBy 5 s and OffDelayBy 3 s,
 * a true input sets the output true 5 s later, and a false input arriving within those 5 s cancels
 * that and schedules false 3 s later. Startup stores the configured delays so that
 * ReinitializeValues can restore them, and activation and deactivation inputs can override or
 * abort the output.
 */
using System;
using System.ComponentModel;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	/// <summary>
	/// Creates an on delay and an off delay for a binary signal.
	/// </summary>
	public class OnOffDelay : DelayBase, IActivatable<BoolValueObject>, IDeactivatable<BoolValueObject>
	{
		/// <summary>
		/// Token of the one pending scheduled write, or null when none is pending. The scheduled
		/// callback clears it, and CancelCurrentDelays also clears it.
		/// </summary>
		private SchedulerToken currentSchedulerActionId;

		/// <summary>
		/// Delay values captured at Startup; they stay null when the input had no value then, so
		/// reinitialization leaves that delay unchanged.
		/// </summary>
		private TimeSpan? initalOnDelayValue;
		private TimeSpan? initalOffDelayValue;

		public OnOffDelay(INodeContext context)
			: base(context)
		{
			Input = TypeService.CreateBool("BINARY", "Input");
			Output = TypeService.CreateBool("BINARY", "Output");

			OnDelayBy = TypeService.CreateTimeSpan("TIMESPAN", "OnDelayBy", TimeSpan.FromSeconds(5));
			OnDelayBy.MinValue = TimeSpan.Zero;

			OffDelayBy = TypeService.CreateTimeSpan("TIMESPAN", "OffDelayBy", TimeSpan.FromSeconds(3));
			OffDelayBy.MinValue = TimeSpan.Zero;

			this.CreateActivationInputs(TypeService, "BINARY", false, false, () => RefreshSameType(Input, Output));
			this.CreateDeactivationInputs(TypeService, "BINARY", "Abort", false, false, () => RefreshSameType(Input, Output));

			RefreshSameType(Input, Output);
		}

		[Input(IsRequired = true, DisplayOrder = 1, InitOrder = 2)]
		public BoolValueObject Input { get; private set; }

		[Output(IsRequired = true, DisplayOrder = 1)]
		public BoolValueObject Output { get; private set; }

		[Input(DisplayOrder = 2, InitOrder = 1, IsInput = false, IsDefaultShown = true)]
		public TimeSpanValueObject OnDelayBy { get; private set; }

		[Input(DisplayOrder = 3, InitOrder = 1, IsInput = false, IsDefaultShown = true)]
		public TimeSpanValueObject OffDelayBy { get; private set; }

		[Parameter(DisplayOrder = 6, InitOrder = 3, IsDefaultShown = false)]
		public BoolValueObject DeactivateValue { get; set; }

		[Parameter(DisplayOrder = 8, InitOrder = 3, IsDefaultShown = false)]
		public BoolValueObject ActivateValue { get; set; }

		public override void Execute()
		{
			// When the base class reports that a timing or control input was handled, the signal
			// input is not processed in this run.
			if (HandleBaseTimingInputs())
				return;

			if (Input.WasSet)
			{
				// Only one delay may be pending at a time, so a new input value always discards
				// the previous scheduled write before choosing its own.
				CancelCurrentDelays();

				TimeSpan delayInterval;
				bool valueToSet;
				if (Input.Value == true)
				{
					delayInterval = OnDelayBy.Value;
					valueToSet = true;
				}
				else
				{
					delayInterval = OffDelayBy.Value;
					valueToSet = false;
				}

				// A zero delay writes the output directly instead of scheduling a callback.
				if (delayInterval.Equals(TimeSpan.Zero))
				{
					Output.Value = valueToSet;
					return;
				}

				try
				{
					// The callback writes the captured value and clears the token, so a later
					// CancelCurrentDelays does not remove a scheduler entry that has already run.
					// If InvokeIn throws InvalidOperationException, no write is queued and the
					// token keeps its previous value.
					currentSchedulerActionId = SchedulerService.InvokeIn(delayInterval, () =>
					{
						Output.Value = valueToSet;
						currentSchedulerActionId = null;
					});
				}
				catch (InvalidOperationException)
				{
				}
			}
		}
		
		public override void Startup()
		{
			base.Startup();
			
			if (OnDelayBy.HasValue)
			{
				initalOnDelayValue = OnDelayBy.Value;				
			}
			
			if (OffDelayBy.HasValue)
			{
				initalOffDelayValue = OffDelayBy.Value;				
			}
		}

		protected override void HandleActivation()
		{
			Output.Value = ActivateValue.Value;
		}

		protected override void HandleDeactivation()
		{
			// Abort drops the pending write, AbortAndSend also writes DeactivateValue at once, and
			// Finish lets a pending write still happen. Any other option value throws.
			switch (DeactivateAction.Value)
			{
				case "Abort":
					CancelCurrentDelays();
					break;
				case "AbortAndSend":
					CancelCurrentDelays();
					Output.Value = DeactivateValue.Value;
					break;
				case "Finish":
					break;
				default:
					throw new InvalidEnumArgumentException("Unknown DeactivateOption: " + DeactivateAction.Value);
			}
		}

		protected override void CancelCurrentDelays()
		{
			if (currentSchedulerActionId != null)
			{
				SchedulerService.Remove(currentSchedulerActionId);
				currentSchedulerActionId = null;
			}
		}

		protected override void ReinitializeValues()
		{
			if (initalOnDelayValue != null)
			{
				OnDelayBy.Value = initalOnDelayValue.Value;				
			}

			if (initalOffDelayValue != null)
			{
				OffDelayBy.Value = initalOffDelayValue.Value;				
			}
		}
	}
}
