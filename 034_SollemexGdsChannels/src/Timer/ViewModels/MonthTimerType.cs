/*
 * View model for the monthly recurrence, with two modes that both take their value from the
 * parent's DateTime: a fixed day of the month, or a weekday. The mode is derived from the model's
 * Weekdays flags. Any false flag means weekday mode; all true means day-of-month mode. Toggling a
 * mode or changing the repeat count writes the model and saves the parent at once. SyncWithModel
 * reads the model back without saving.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
	#region using directives

	using System.Linq;
	using Sollemex.GdsChannels.Common;
	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Selsatia.Sollemex.Universal.Mvvm;

	#endregion

	public class MonthTimerType : ViewModelBase, ITimerType
	{
		#region Constructors and Destructors

		public MonthTimerType(ITimerViewModel timerViewModel)
		{
			this.timerViewModel = timerViewModel;
			this.Name = Resources.TimerTypeMonth;
			// A non-monthly recurrence falls back to day 1 of every month.
			this.Model = this.timerViewModel.Model.Recurrence as MonthlyTimeInterval ?? new MonthlyTimeInterval { Day = 1, MonthPeriodic = 1 };

			this.SyncWithModel();
		}

		#endregion

		#region Properties

		public bool? IsDayOfMonthEnabled
		{
			get
			{
				return this.isDayOfMonthEnabled;
			}

			set
			{
				// Only switching this mode on writes and saves; setting false just stores the
				// flag.
				if (this.SetProperty(ref this.isDayOfMonthEnabled, value, () => this.IsDayOfMonthEnabled)
					&& value == true)
				{
					// Takes the parent's day, for example the 15th. It then sets every weekday
					// flag true, which the mode rule reads as day-of-month mode.
					this.model.Day = this.Parent.DateTime.Day;
					this.ResetWeek(true);
					this.Parent.SaveTimer();
				}
			}
		}

		public bool? IsDayOfWeekEnabled
		{
			get
			{
				return this.isDayOfWeekEnabled;
			}

			set
			{
				if (this.SetProperty(ref this.isDayOfWeekEnabled, value, () => this.IsDayOfWeekEnabled))
				{
					if (value == true)
					{
						// Turning weekday mode off sets all flags true. The day-of-month flag
						// field itself is not changed here.
						this.SetWeekDay();
					}
					else
					{
						this.ResetWeek(true);
					}

					// Always save to model instantly so that the device will be notified instantly.
					this.Parent.SaveTimer();
				}
			}
		}

		public ITimeInterval Model { get { return this.model; } set { this.model = (MonthlyTimeInterval)value; } }

		public string Name { get; set; }

		public ITimerViewModel Parent
		{
			get
			{
				return this.timerViewModel;
			}
		}

		public int RepeatCount
		{
			get
			{
				return this.repeatCount;
			}

			set
			{
				if (this.SetProperty(ref this.repeatCount, value, () => this.RepeatCount))
				{
					this.model.MonthPeriodic = this.repeatCount;
					this.Parent.SaveTimer();
				}
			}
		}

		#endregion
		#region Fields

		private readonly ITimerViewModel timerViewModel;

		private bool? isDayOfMonthEnabled;

		private bool? isDayOfWeekEnabled;

		private MonthlyTimeInterval model;

		private int repeatCount;

		#endregion

		#region Public Methods and Operators

		public void SyncWithModel()
		{
			this.repeatCount = this.model.MonthPeriodic;
			// All flags true gives weekday off and day-of-month on. A single true flag among false
			// ones gives weekday mode. An empty array also yields day-of-month mode.
			this.isDayOfWeekEnabled = this.model.Weekdays.Contains(false);
			this.isDayOfMonthEnabled = !this.isDayOfWeekEnabled;

			this.RaisePropertyChanged(() => this.RepeatCount);
			this.RaisePropertyChanged(() => this.IsDayOfMonthEnabled);
			this.RaisePropertyChanged(() => this.IsDayOfWeekEnabled);
		}

		/// <summary>
		/// Re-derives the mode from the model's flags and copies the parent's day into the model.
		/// It then rewrites the flags to match that mode. It does not save.
		/// </summary>
		public void ReadValuesFromViewModel()
		{
			this.isDayOfWeekEnabled = this.model.Weekdays.Contains(false);
			this.isDayOfMonthEnabled = !this.isDayOfWeekEnabled;

			this.model.Day = this.Parent.DateTime.Day;

			if (this.IsDayOfWeekEnabled.HasValue)
			{
				if (this.IsDayOfWeekEnabled.Value)
				{
					this.SetWeekDay();
				}
				else
				{
					this.ResetWeek(true);
				}
			}
			else
			{
				this.ResetWeek(true);
			}
		}

		/// <summary>
		/// Sets every weekday flag to the given value.
		/// </summary>
		private void ResetWeek(bool value)
		{
			for (var i = 0; i < this.model.Weekdays.Length; i++)
			{
				this.model.Weekdays[i] = value;
			}
		}

		private void SetWeekDay()
		{
			this.ResetWeek(false);
			// Clears every flag, then sets only the one at the index GetWeekDayForGdsChannel maps
			// the parent's weekday to.
			this.model.Weekdays[this.Parent.DateTime.DayOfWeek.GetWeekDayForGdsChannel()] = true;
		}

		#endregion
	}
}
