/*
 * Drives a stairway light: while Active, a true control signal switches the output on and
 * schedules a turn-off after OnTime, optionally raising a warning output WarningTime before the
 * end, and a false signal cancels both and switches off. Setting Active takes precedence through
 * HandleDeActivation, which may send a configured value once per transition and on deactivation
 * cancels pending timers unless the action is "Finish". Durations are cached in currentOnTime and
 * currentWarnTime, and the two scheduler tokens shared by Schedule, Unschedule and the callbacks
 * track what is still pending.
 */
namespace LogicModule.Nodes
{
	using System;

	using LogicModule.Nodes.Helpers;
	using LogicModule.ObjectModel;
	using LogicModule.ObjectModel.TypeSystem;

	public class StairwayLighting: LogicNodeBase, IActivatable<EnumValueObject, BoolValueObject>, IDeactivatable<BoolValueObject>
	{
		private readonly ITypeService typeService;
		private readonly ISchedulerService schedulerService;
		/// <summary>
		/// Tokens of pending scheduler callbacks; null means nothing is pending, and Unschedule or
		/// the callbacks themselves reset them.
		/// </summary>
		private SchedulerToken turnOffSchedulerToken;
		private SchedulerToken warnSchedulerToken;

		/// <summary>
		/// Last known durations, taken at Startup and whenever the inputs are set, so Schedule
		/// works in runs where the inputs did not change.
		/// </summary>
		private TimeSpan? currentOnTime;
		private TimeSpan? currentWarnTime;

		/// <summary>
		/// Make each activation or deactivation value go out once per transition;
		/// HandleDeActivation clears the opposite flag so the next change of Active sends again.
		/// </summary>
		private bool deactivateValueWasSent;
		private bool activateValueWasSent;

		public StairwayLighting(INodeContext context) : base(context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			typeService = context.GetService<ITypeService>();
			schedulerService = context.GetService<ISchedulerService>();

			Active = typeService.CreateBool("BINARY", nameof(Active), true);
			this.CreateYesNoActivationInputs(typeService, "BINARY", false, null, null);
			this.CreateDeactivationInputs(typeService, "BINARY", "AbortAndSend", false, false, null);

			Input = typeService.CreateBool("BINARY", "ControlSignal");
			OnTime = typeService.CreateTimeSpan("TIMESPAN", nameof(OnTime));
			OnTime.MinValue = new TimeSpan(0, 0, 0, 1);

			HasWarningTime = typeService.CreateEnum("YES_NO_ENUM", nameof(HasWarningTime), NodeHelperExtensions.YesNoEnum.AllowedValues, "No");
			// Warning objects exist only after the enum is set to "Yes"; an unchanged value keeps
			// the existing objects, while switching to "Yes" creates new ones without values.
			HasWarningTime.ValueSet += (sender, args) => 
			{
				if (args.NewValue == args.OldValue) 
				{
					return;
				}

				if (args.NewValue.Equals("Yes"))
				{
					WarningTime = typeService.CreateTimeSpan("TIMESPAN", nameof(WarningTime));
					WarningOutput = typeService.CreateBool("BINARY", nameof(WarningOutput));
				}
				else
				{
					WarningTime = null;
					WarningOutput = null;
				}
			};

			Output = typeService.CreateBool("BINARY", "ControlOutput");
		}

		[Input(IsRequired = true, DisplayOrder = 1, InitOrder = 2)]
		public BoolValueObject Input { get; private set; }

		[Output(IsRequired = true, DisplayOrder = 1)]
		public BoolValueObject Output { get; private set; }

		[Output(IsRequired = true, DisplayOrder = 2)]
		public BoolValueObject WarningOutput { get; private set; }

		[Input(DisplayOrder = 2, IsInput = false, InitOrder = 1)]
		public TimeSpanValueObject OnTime { get; private set; }

		[Parameter(DisplayOrder = 3, IsDefaultShown = false, InitOrder = 1)]
		public EnumValueObject HasWarningTime { get; private set; }

		[Input(DisplayOrder = 4, IsInput = false, InitOrder = 2)]
		public TimeSpanValueObject WarningTime { get; private set; }

		[Input(DisplayOrder = 5, IsDefaultShown = false, IsInput = false, InitOrder = 1)]
		public BoolValueObject Active { get; private set; }

		[Parameter(DisplayOrder = 6, IsDefaultShown = false, InitOrder = 2)]
		public EnumValueObject DeactivateAction { get; set; }

		[Parameter(DisplayOrder = 7, IsDefaultShown = false, InitOrder = 3)]
		public BoolValueObject DeactivateValue { get; set; }

		[Parameter(DisplayOrder = 8, IsDefaultShown = false, InitOrder = 2)]
		public EnumValueObject ActivateAction { get; set; }

		[Parameter(DisplayOrder = 9, IsDefaultShown = false, InitOrder = 3)]
		public BoolValueObject ActivateValue { get; set; }

		public override void Execute()
		{
			if (OnTime.WasSet)
			{
				currentOnTime = OnTime;
			}

			if (WarningTime != null && WarningTime.WasSet)
			{
				currentWarnTime = WarningTime.Value;
			}

			// A run in which Active was set is spent on activation handling, so an Input set in
			// the same run is ignored.
			var deactivation = HandleDeActivation();
			if (!deactivation && Active.Value && Input.WasSet)
			{
				if (Input.Value) 
				{
					// A repeated true restarts the timer, because Schedule cancels the pending
					// callbacks first.
					Schedule();
					Output.Value = true;
				}
				else
				{
					Unschedule();
					Output.Value = false;
				}

				// Any control signal change ends a running warning.
				if (HasWarningTime.Value.Equals("Yes") && WarningOutput.HasValue && WarningOutput.Value)
				{
					WarningOutput.Value = false;
				}
			}
		}

		public override ValidationResult Validate(string language)
		{
			if (OnTime.HasValue)
			{
				if (HasWarningTime.HasValue && HasWarningTime.Value.Equals("Yes"))
				{
					// Example: OnTime 60 s with WarningTime 60 s fails, because the warning time
					// must be shorter than the on time.
					if (WarningTime.HasValue && WarningTime.Value.CompareTo(OnTime.Value) >= 0)
					{
						return new ValidationResult()
						{
							HasError = true,
							Message = Localize(language, "StairwayTimesValidationErrorMessage")
						};
					}
				}
			}

			return base.Validate(language);
		}

		public override void Startup()
		{
			if (OnTime.HasValue)
			{
				currentOnTime = OnTime.Value;
			}

			if (HasWarningTime.Value.Equals("Yes"))
			{
				if (WarningTime != null)
				{
					if (WarningTime.HasValue)
					{
						currentWarnTime = WarningTime.Value;
					}
				}
			}
		}

		private bool HandleDeActivation()
		{
			if (Active.WasSet)
			{
				if (Active.Value && ActivateAction.Value.Equals("Yes"))
				{
					if (!activateValueWasSent)
					{
						Output.Value = ActivateValue.Value;
						activateValueWasSent = true;
					}
				}
				else if (!Active.Value && DeactivateAction.Value.Equals("AbortAndSend"))
				{
					if (!deactivateValueWasSent)
					{
						Output.Value = DeactivateValue.Value;
						deactivateValueWasSent = true;
					}
				}

				if (!Active.Value && WarningOutput != null && WarningOutput.HasValue && WarningOutput.Value)
				{
					WarningOutput.Value = false;
				}

				// With "Finish" the pending turn-off and warning stay scheduled and still run;
				// other actions remove them.
				if (!Active.Value && !DeactivateAction.Value.Equals("Finish"))
				{
					Unschedule();
				}

				if (Active)
				{
					deactivateValueWasSent = false;
				}
				else
				{
					activateValueWasSent = false;
				}

				// True whenever Active was set, whether or not a value was sent.
				return true;
			}

			return false;
		}

		private void Schedule()
		{
			Unschedule();

			if (currentOnTime != null && currentOnTime.HasValue)
			{
				try
				{
					// If InvokeIn throws InvalidOperationException, the token stays null from the
					// preceding Unschedule and no turn-off is pending, but the warning is still
					// attempted.
					turnOffSchedulerToken = schedulerService.InvokeIn(currentOnTime.Value, TurnOffLights);
				}
				catch (InvalidOperationException)
				{
				}

				if (currentWarnTime != null && currentWarnTime.HasValue)
				{
					// Example: OnTime 60 s and WarnTime 10 s schedule Warn after 50 s and
					// TurnOffLights after 60 s; a warn time of zero, or one not below the on time,
					// schedules no warning.
					if (currentOnTime.Value.CompareTo(currentWarnTime.Value) > 0)
					{
						if (currentWarnTime.Value.CompareTo(TimeSpan.Zero) > 0)
						{
							var warnTime = currentOnTime.Value.Subtract(currentWarnTime.Value);

							try
							{
								warnSchedulerToken = schedulerService.InvokeIn(warnTime, Warn);
							}
							catch (InvalidOperationException)
							{
								// ignored
							}
						}
					}
				}
			}
		}

		private void Unschedule()
		{
			if (warnSchedulerToken != null)
			{
				schedulerService.Remove(warnSchedulerToken);
				warnSchedulerToken = null;
			}

			if (turnOffSchedulerToken != null)
			{
				schedulerService.Remove(turnOffSchedulerToken);
				turnOffSchedulerToken = null;
			}
		}

		private void Warn()
		{
			WarningOutput.Value = true;
			// Cleared so a later Unschedule does not try to remove a callback that has already
			// run.
			warnSchedulerToken = null;
		}

		private void TurnOffLights()
		{
			if (HasWarningTime.Value.Equals("Yes"))
			{
				if (WarningOutput.HasValue && WarningOutput.Value)
				{
					WarningOutput.Value = false;
				}
			}

			Output.Value = false;
			turnOffSchedulerToken = null;
		}
	}
}
