using System;
using System.ComponentModel;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	////<summary>
	//// Provides functionality which repeatedly set a value between true and false for a specific time cycle.
	////</summary>
	public class Oscillator : LogicNodeBase, IReinitializable, IDeactivatable<BoolValueObject>
	{
		private readonly ITypeService typeService;

		private readonly IEditorService editorService;

		private readonly ISchedulerService schedulerService;

		// Used for Reinitializing to first cycle value and first phase value
		private TimeSpan? initalPhaseValue;
		private TimeSpan? initalCycleValue;

		// Used for handling delay times and activation. Hold the time for the delay token and the time calculated for the first start when the Active port is connected
		private SchedulerToken currentSchedulerId;

		private DateTime? risingEdgeTime;
		private TimeSpan? cycleTimeLeftWhenReactivating;

		//Used for lock
		private readonly object syncObject = new object();

		//Used for DeactivateActions
		private bool deactivateValueWasSent;

		//Using this variable instead of using "Active" input value, because of the formatting of BoolValueObject overrides triggerring active action unwanted in Deactivate case or vice versa(original description: Used to determine whether the node is active the first time and send the output using Phase time given. During re-activation afterwards the node should use the time left in each delay instead.
		private bool isActive;

		////<summary>
		//// Initializes a new instance of <see cref="Oscillator"/>.
		////</summary>
		////<param name="context">The context provides access to the logic engine &amp; editor functionality.</param>
		public Oscillator(INodeContext context) : base(context)
		{
			context.ThrowIfNull("context");

			typeService = context.GetService<ITypeService>();
			schedulerService = context.GetService<ISchedulerService>();
			editorService = context.GetService<IEditorService>();

			Active = typeService.CreateBool("BINARY", "Active", true);

			this.CreateDeactivationInputs<BoolValueObject>(typeService, "BINARY", "Abort", null, true, RefreshSameType);
			this.CreateRestartAndReinitializeInputs(typeService);

			Output = typeService.CreateBool("BINARY", "Output", null);

			Cycle = typeService.CreateTimeSpan("TIMESPAN", "Cycle", TimeSpan.FromSeconds(10), null);
			Cycle.MinValue = TimeSpan.FromSeconds(1);

			Phase = typeService.CreateTimeSpan("TIMESPAN", "Phase", TimeSpan.FromSeconds(5), null);
			// Keeps Phase no longer than Cycle, so Activate's check that Cycle is at least Phase
			// normally holds.
			Cycle.ValueSet += delegate
			{
				if (Cycle.HasValue)
					Phase.MaxValue = Cycle.Value;
			};

			StartValue = typeService.CreateBool("BINARY", "StartValue", true);

			isActive = false;
		}

		////<summary>
		//// Gets the activation status for the node.
		////</summary>
		[Input(InitOrder = 1, DisplayOrder = 4, IsDefaultShown = false, IsInput = false)]
		public BoolValueObject Active { get; private set; }

		#region Restart & Reinitialize
		// Restart and Reinitialize inputs are created within CreateRestartAndReinitializeInputs() method
		[Input(InitOrder = 2, IsRequired = true, DisplayOrder = 10)]
		public BoolValueObject Restart { get; set; }
		[Input(InitOrder = 2, IsRequired = true, DisplayOrder = 12)]
		public BoolValueObject Reinitialize { get; set; }

		[Parameter(InitOrder = 1, DisplayOrder = 9, IsDefaultShown = false)]
		public EnumValueObject HasRestartInput { get; set; }
		[Parameter(InitOrder = 1, DisplayOrder = 11, IsDefaultShown = false)]
		public EnumValueObject HasReinitializeInput { get; set; }
		#endregion

		#region Activate & Deactivate

		#region Deactivate
		// Deactivate inputs are created within CreateDeactivationInputs() method
		// A delegate containing RefreshSameType() method is passed as a parameter within the Create Input method.
		[Parameter(InitOrder = 2, DisplayOrder = 5, IsDefaultShown = false)]
		public EnumValueObject DeactivateAction { get; set; }
		[Parameter(InitOrder = 3, DisplayOrder = 6, IsDefaultShown = false)]
		public BoolValueObject DeactivateValue { get; set; }
		#endregion
		#endregion

		#region Cycle and Phase

		////<summary>
		//// Gets the oscillating output value of the node.
		////</summary>
		[Output(IsRequired = true, DisplayOrder = 1)]
		public BoolValueObject Output { get; private set; }

		////<summary>
		//// Gets or sets a value that sets the time it takes for the oscillator node to complete the oscillation from start.
		////</summary>
		[Input(InitOrder = 1, DisplayOrder = 1, IsInput = false, IsDefaultShown = true)]
		public TimeSpanValueObject Cycle { get; private set; }

		////<summary>
		//// Gets or sets a value that sets the time in each oscillation that the oscillator node is set to TRUE before resetting it to FALSE.
		////</summary>
		[Input(InitOrder = 1, DisplayOrder = 2, IsInput = false, IsDefaultShown = true)]
		public TimeSpanValueObject Phase { get; private set; }

		////<summary>
		//// Gets the status of the value that the oscillator node starts with. The default value is true.
		////</summary>
		[Parameter(InitOrder = 1, DisplayOrder = 3, IsDefaultShown = false)]
		public BoolValueObject StartValue { get; private set; }

		#endregion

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

			if (Active.Value)
			{
				// Changing Cycle or Phase while active restarts timing from a new rising edge with
				// the new values.
				if (Cycle.WasSet || Phase.WasSet)
				{
					CancelCurrentDelays();
					Activate();
				}
			}
		}

		////<summary>
		//// Called by the logic engine after all logic nodes have been constructed (via their constructor).
		//// Called before Execute is called for the first time. This method is only called one time.
		////</summary>
		public override void Startup()
		{
			// The first values are kept here so Reinitialize can restore them later.
			if (Cycle.HasValue)
			{
				initalCycleValue = Cycle.Value;
			}
			if (Phase.HasValue)
			{
				initalPhaseValue = Phase.Value;
			}
			if (Cycle.HasValue && Phase.HasValue && Active.HasValue && Active.Value)
				Activate();
		}

		private void Activate()
		{
			isActive = true;

			//Keeping the checking due to App startup scenario.
			if (Cycle.Value >= Phase.Value)
			{
				//Used when the activation input has just been toggled back to true after being toggled to false causing some cycles and phases to pass. "Allowing to continue from where it last left."
				if (cycleTimeLeftWhenReactivating != null)
				{
					Action nextTokenAction;
					DateTime nextTokenTime;

					//Calculate risingedgetime with cycletiemLeftWhenReactivating
					if (cycleTimeLeftWhenReactivating.Value < Cycle.Value.Subtract(Phase.Value))
					{
						nextTokenAction = HandleRisingEdge;
						// Resuming with less time left than Cycle minus Phase means the output is in its
						// falling half, so the next event is a rising edge after exactly the time
						// left. Example: Cycle 10s, Phase 5s, 3s left gives a rising edge 3s from
						// now.
						risingEdgeTime = schedulerService.Now.ToUniversalTime().Add(cycleTimeLeftWhenReactivating.Value);
						nextTokenTime = risingEdgeTime.Value;
					}
					else
					{
						nextTokenAction = HandleFallingEdge;
						// Otherwise the output is still in its on half; the rising edge is placed
						// in the past by Cycle minus time left. Example: Cycle 10s, Phase 5s, 8s
						// left puts the rising edge 2s ago and the falling edge 3s from now.
						risingEdgeTime = schedulerService.Now.ToUniversalTime().Subtract(Cycle.Value.Subtract(cycleTimeLeftWhenReactivating.Value));
						nextTokenTime = risingEdgeTime.Value.Add(Phase.Value);
					}

					// Cleared before scheduling so a later Activate without a Pause starts a fresh
					// first cycle instead of resuming again.
					cycleTimeLeftWhenReactivating = null;
					currentSchedulerId = schedulerService.InvokeAt(nextTokenTime, nextTokenAction);
					return;
				}
				//Used for the first Cycle and Phase to commence
				else
				{
					risingEdgeTime = schedulerService.Now.ToUniversalTime();
					HandleRisingEdge();
				}
			}
		}

		private void HandleRisingEdge()
		{
			Output.Value = GetRisingValue();

			lock (syncObject)
			{
				if (Active.Value)
				{
					if (risingEdgeTime != null)
					{
						var nextFallingEdgeTime = risingEdgeTime.Value.Add(Phase.Value);

						// Skips whole cycles whose falling edge is already past, so a late
						// callback does not schedule a time in the past. Example: rising at 0s,
						// Phase 5s, Cycle 10s, now 17s gives a falling edge at 25s.
						while (nextFallingEdgeTime < schedulerService.Now.ToUniversalTime())
						{
							nextFallingEdgeTime = nextFallingEdgeTime.Add(Cycle.Value);
							continue;
						}

						currentSchedulerId = schedulerService.InvokeAt(nextFallingEdgeTime, HandleFallingEdge);
					}
				}
			}
		}

		private void HandleFallingEdge()
		{
			// A zero Phase gives no on-time, so the output is not flipped back and keeps the
			// rising value.
			if (Phase.Value.Ticks > 0)
			{
				Output.Value = GetFallingValue();
			}

			lock (syncObject)
			{
				if (Active.Value)
				{
					if (risingEdgeTime != null)
					{
						do
						{
							// Rising edges stay on the grid set by the first edge, advancing by
							// whole cycles until the time is no longer before now.
							risingEdgeTime = risingEdgeTime.Value.Add(Cycle.Value);

							//The usage of the do while reflexivity is caused to the risingEdgeTime being prolonged when no settime is invoked. In other words, its catching up to Now time. (Slow performance in App).
						} while (risingEdgeTime < schedulerService.Now.ToUniversalTime());

						currentSchedulerId = schedulerService.InvokeAt(risingEdgeTime.Value, HandleRisingEdge);
					}
				}
			}
		}

		private bool GetRisingValue()
		{
			return StartValue.Value;
		}

		private bool GetFallingValue()
		{
			return !StartValue.Value;
		}

		private bool HandleBaseTimingInputs()
		{
			// Handle Activation
			if (Active.Value & Active.WasSet && isActive == false)
			{
				HandleActivation();
				return true;
			}

			// Handle Deactivation
			if (Active.Value == false)
			{
				// A false Active always ends Execute, but the deactivation action runs only once
				// per change from running.
				if (Active.WasSet && isActive == true)
				{
					HandleDeactivation();
				}

				return true;
			}

			// Handle Reinitialize
			if (Reinitialize != null && Reinitialize.HasValue && Reinitialize.Value && Reinitialize.WasSet)
			{
				// Pending edges are cancelled first so the old schedule cannot fire alongside the
				// one Activate starts.
				CancelCurrentDelays();
				ReinitializeValues();
				Activate();
				return true;
			}

			// Handle Restart
			if (Restart != null && Restart.HasValue && Restart.Value && Restart.WasSet)
			{
				CancelCurrentDelays();
				Activate();
				return true;
			}

			return false;
		}

		private void HandleActivation()
		{
			Activate();

			// Reset
			deactivateValueWasSent = false;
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
					// Sends the deactivation value only once until the next activation.
					if (!deactivateValueWasSent)
					{
						Output.Value = DeactivateValue.Value;
						deactivateValueWasSent = true;
					}
					break;

				case "PauseAndSend":
					Output.Value = DeactivateValue.Value;
					Pause();
					break;

				case "Pause":
					Pause();
					break;

				// Any DeactivateAction text not listed here throws; Finish leaves pending edges
				// running.
				default:
					throw new InvalidEnumArgumentException("Unknown DeactivateOption: " + DeactivateAction.Value);

				case "Finish":
					break;
			}

			isActive = false;
		}

		private void Pause()
		{
			lock (syncObject)
			{
				if (risingEdgeTime != null)
				{
					if (risingEdgeTime > schedulerService.Now.ToUniversalTime())
					{
						// A rising edge still ahead means the output is in its falling half; the
						// time left is just the gap to that edge.
						cycleTimeLeftWhenReactivating = risingEdgeTime.Value.Subtract(schedulerService.Now.ToUniversalTime());
					}
					else
					{
						// When the last rising edge is already past, the time left is the rest of
						// the current cycle. Example: Cycle 10s, rising edge 4s ago gives 6s left,
						// which Activate treats as the on half when Phase is at least 4s.
						cycleTimeLeftWhenReactivating = Cycle.Value.Subtract(schedulerService.Now.ToUniversalTime().Subtract(risingEdgeTime.Value));
					}
				}
			}

			// Must run after the time left is saved, because cancelling clears risingEdgeTime.
			CancelCurrentDelays();
		}

		private void CancelCurrentDelays()
		{
			lock (syncObject)
			{
				if (currentSchedulerId != null)
				{
					schedulerService.Remove(currentSchedulerId);
					currentSchedulerId = null;
					// risingEdgeTime is only cleared when a token exists, so it can outlive a
					// cancel made before anything was scheduled.
					risingEdgeTime = null;
				}
			}

			// Every cancel marks the node inactive; Restart and Reinitialize call Activate right
			// after to set it back.
			isActive = false;
		}

		private void ReinitializeValues()
		{
			if (initalCycleValue != null)
				Cycle.Value = initalCycleValue.Value;
			if (initalPhaseValue != null)
				Phase.Value = initalPhaseValue.Value;
		}
		/// <summary>
		/// Makes Output and DeactivateValue share one type in the editor; old registrations are
		/// cleared first so no stale pairing remains.
		/// </summary>
		private void RefreshSameType()
		{
			editorService.ClearAllSharedTypeRegistration(this);

			if (DeactivateValue != null)
			{
				editorService.RegisterSharedType(this, new IValueObject[] { Output, DeactivateValue });
			}
		}
	}
}
