/*
 * Classifies a press on a binary input as short or long by timing it from the true edge to the
 * false edge against TimeLimit. A rising input stores the current UTC time, and a falling input
 * compares the elapsed time and sets either WasLongPress or WasShortPress to true. Changing
 * TimeLimit, Restart or Reinitialize discards a press in progress, and Reinitialize also restores
 * the TimeLimit captured at Startup.
 */
using System;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
	/// <summary>
	/// Creates an object that detects if a signal was pressed short or long. The input is reset after the time has passsed.
	/// </summary>
	public class ShortLongPressRecognizer : LogicNodeBase, IReinitializable
	{
		private readonly ISchedulerService schedulerService;
		private readonly ITypeService typeService;

		private TimeSpan? initalTimeLimitValue;

		/// <summary>
		/// UTC time of the last rising edge, or null when no press is in progress; a falling edge
		/// without it is ignored.
		/// </summary>
		private DateTime? timeOfLastPress;

		public ShortLongPressRecognizer(INodeContext context)
			: base(context)
		{
			context.ThrowIfNull("context");

			typeService = context.GetService<ITypeService>();
			schedulerService = context.GetService<ISchedulerService>();

			Input = typeService.CreateBool("BINARY", "Input");
			TimeLimit = typeService.CreateTimeSpan("TIMESPAN", "TimeLimit", TimeSpan.FromSeconds(2));
			// TimeLimit cannot go below one second.
			TimeLimit.MinValue = TimeSpan.FromSeconds(1);

			Active = typeService.CreateBool("BINARY", "Active", true);

			this.CreateRestartAndReinitializeInputs(typeService);

			WasShortPress = typeService.CreateBool("BINARY", "WasShortPress");
			WasLongPress = typeService.CreateBool("BINARY", "WasLongPress");
		}

		[Input(DisplayOrder = 1, InitOrder = 3, IsRequired = true)]
		public BoolValueObject Input { get; private set; }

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
		public BoolValueObject WasShortPress { get; private set; }

		[Output(IsRequired = true, DisplayOrder = 1)]
		public BoolValueObject WasLongPress { get; private set; }

		public override void Execute()
		{
			if (HandleBaseTimingInputs())
				return;

			// A new time limit cancels the press being measured, so it is not judged against the
			// changed limit.
			if (TimeLimit.WasSet)
			{
				timeOfLastPress = null;
				return;
			}

			if (Active.Value && Input.WasSet)
			{
				if (timeOfLastPress != null && Input.Value == false)
				{
					// CompareTo > -1 means the release time is at or past the limit, so a release
					// exactly at the limit counts as long. With a 2 s limit, release after 2 s
					// gives a long press and after 1.5 s a short one.
					if (schedulerService.Now.ToUniversalTime().CompareTo(timeOfLastPress.Value.Add(TimeLimit.Value)) > -1)
						WasLongPress.Value = true;
					else
						WasShortPress.Value = true;

					timeOfLastPress = null;
				}
				else if (Input.Value == true)
				{
					// A true value while a press is already recorded restarts the timing from now.
					timeOfLastPress = schedulerService.Now.ToUniversalTime();
				}
			}
		}
		
		public override void Startup()
		{
			if (TimeLimit.HasValue)
			{
				initalTimeLimitValue = TimeLimit.Value;				
			}
		}

		private bool HandleBaseTimingInputs()
		{
			// Any change to Active is consumed in its own run, so no press is classified in that
			// run.
			if (Active.WasSet)
			{
				return true;
			}

			// Restart and Reinitialize act only while Active is true and only when they were just
			// set to true. Reinitialize is checked first, so it wins when both arrive together.
			if (Active.Value && Reinitialize != null && Reinitialize.HasValue && Reinitialize.Value && Reinitialize.WasSet)
			{
				timeOfLastPress = null;
				ReinitializeValues();
				return true;
			}

			if (Active.Value && Restart != null && Restart.HasValue && Restart.Value && Restart.WasSet)
			{
				timeOfLastPress = null;
				return true;
			}

			return false;
		}

		private void ReinitializeValues()
		{
			if (initalTimeLimitValue != null)
			{
				TimeLimit.Value = initalTimeLimitValue.Value;				
			}
		}
	}
}
