using System;
using System.Collections.Generic;
using System.ComponentModel;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	////<summary>
	//// Allows a value to be delayed a specific amount of time with the ability to overide the delay by using Activate and Deactivate features.
	////</summary>
	////<example>
	//// Delay block is used to delay a readout from a Field device for ten seconds.
	//// 1. Define a Delay component. 
	//// 2. Define the Input and Output parameters DataType as a Float.
	//// 3. Define a Constant component. Define the Output parameter DataType as a Float. Set the Output parameter Value property to a Float (10).
	//// 4. Define the Constant Output to the Delay block DelayBy Input.
	//// 5. Define an AnalogIn component. Define the Quantity Output parameter DataType as a Float and connect the Quantity output to the Delay Input property.
	//// 6. Define an AnalogOut component. Define the Input property as connected to the Delay block Output parameter.
	//// Once the Field device readout occurs the DelayBy block input will send out its value after 10 seconds.
	////</example>
	public class Delay : DelayBase, IActivatable<AnyValueObject>, IDeactivatable<AnyValueObject>
	{
		private readonly List<SchedulerToken> eventIDs;

		private TimeSpan? initalDelayByValue;

		////<summary>
		//// Initializes a new instance of <see cref="Delay"/>.
		////</summary>
		////<param name="context">The context provides access to the logic engine &amp; editor functionality.</param>
		public Delay(INodeContext context) : base(context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			eventIDs = new List<SchedulerToken>();

			Input = TypeService.CreateAny("ANY", "Input", null);
			Output = TypeService.CreateAny("ANY", "Output", null);

			DelayBy = TypeService.CreateTimeSpan("TIMESPAN", "Delay", TimeSpan.FromSeconds(5), null);
			DelayBy.MinValue = TimeSpan.FromSeconds(1);

			this.CreateActivationInputs<AnyValueObject>(TypeService, "ANY", false, null, () => RefreshSameType(Input, Output));
			this.CreateDeactivationInputs<AnyValueObject>(TypeService, "ANY", "Abort", null, false, () => RefreshSameType(Input, Output));
			// Registered once here because the activation and deactivation ports may already exist
			// before their callbacks run.
			RefreshSameType(Input, Output);
		}

		////<summary>
		//// Gets the value sent to the <see cref="Output"/>, whenever the <see cref="DelayBy"/> time has passed.
		////</summary>
		[Input(InitOrder = 2, IsRequired = true, DisplayOrder = 1)]
		public AnyValueObject Input { get; private set; }

		////<summary>
		//// Gets the value from the <see cref="Input"/>, whenever the <see cref="DelayBy"/> time has passed.
		////</summary>
		[Output(IsRequired = true, DisplayOrder = 1)]
		public IValueObject Output { get; private set; }

		////<summary>
		//// Gets the amount of <see cref="TimeSpan"/> that the <see cref="Input"/> value should be delayed before passed forward to the <see cref="Output"/>.
		////</summary>
		[Input(InitOrder = 1, DisplayOrder = 2, IsInput = false)]
		public TimeSpanValueObject DelayBy { get; private set; }

		////<summary>
		//// Performs the work of the node. Called after inputs are set and before outputs are read.
		////</summary>
		////<remarks>
		//// If this object also inherits from an interface with Inputs and there was a value for one of those Inputs, then this method does not gets called.
		////</remarks>
		public override void Execute()
		{
			if (HandleBaseTimingInputs())
				return;

			// A new DelayBy drops pending values rather than keep them on the old timing; the same
			// Execute schedules the input only when the input was set with it.
			if (DelayBy.WasSet)
			{
				CancelCurrentDelays();
				if (!Input.WasSet)
					return;
			}

			// The input is captured now, so the value sent is the one present when the delay
			// began, not when it ends.
			object currentInputValue = Input.Value;

			try
			{
				// Held over both scheduling and adding, so the callback cannot try to remove the
				// token before it is in the list.
				lock (eventIDs)
				{
					// Set to null first so the delegate can capture the variable and remove its
					// own token once it runs.
					SchedulerToken guidID = null;
					// Each input gets its own token, so several values can be pending at once and
					// each leaves in order.
					guidID = SchedulerService.InvokeIn(DelayBy.Value, delegate
					{
						Output.Value = currentInputValue;

						lock (eventIDs)
						{
							eventIDs.Remove(guidID);
						}
					});
					eventIDs.Add(guidID);
				}
			}
			catch (InvalidOperationException)
			{
				// Do nothing, since the scheduler have been disposed. The engine will be cleaned again i Moment.
			}
		}

		////<summary>
		//// Called by the logic engine after all logic nodes have been constructed (via their constructor).
		//// Called before Execute is called for the first time. This method is only called one time.
		////</summary>
		public override void Startup()
		{
			base.Startup();

			if (DelayBy.HasValue)
			{
				initalDelayByValue = DelayBy.Value;
			}
		}

		protected override void HandleActivation()
		{
			// Sends the activation value at once; pending delays are left in place.
			Output.Value = ActivateValue.Value;
		}

		protected override void HandleDeactivation()
		{
			switch (DeactivateAction.Value)
			{
				case "Abort":
					CancelCurrentDelays();
					break;
				
				// Pending values are dropped before the deactivation value is sent, so none can
				// overwrite it afterwards.
				case "AbortAndSend":
					CancelCurrentDelays();
					Output.Value = DeactivateValue.Value;
					break;
				
				// Any DeactivateAction text not listed here throws; Finish lets pending values
				// still arrive.
				default:
					throw new InvalidEnumArgumentException("Unknown DeactivateOption: " + DeactivateAction.Value);

				case "Finish":
					break;
			}
		}
		////<summary>
		//// Cancels the <see cref="eventIDs"/>, so the method is not execute
		////</summary>
		protected override void CancelCurrentDelays()
		{
			lock (eventIDs)
			{
				// Cancel current registered events
				foreach (SchedulerToken eventID in eventIDs)
				{
					SchedulerService.Remove(eventID);
				}

				// Clear registration
				eventIDs.Clear();
			}
		}

		////<summary>
		//// Reinitialize the DelayBy value to the inital value
		////</summary>
		protected override void ReinitializeValues()
		{
			// Does nothing if DelayBy had no value at Startup.
			if (initalDelayByValue != null)
				DelayBy.Value = (TimeSpan)initalDelayByValue;
		}
	}
}
