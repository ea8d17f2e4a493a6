/*
 * View model for the daily recurrence. It wraps the parent's DailyTimeInterval, or a new interval
 * that repeats every day, and mirrors its DayPeriodic as RepeatCount. Changing RepeatCount writes
 * the model and saves the parent at once.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
	#region using directives

	using Sollemex.GdsChannels.Common;
	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Selsatia.Sollemex.Universal.Mvvm;

	#endregion

	public class DayTimerType : ViewModelBase, ITimerType
	{
		#region Constructors and Destructors

		public DayTimerType(ITimerViewModel timerViewModel)
		{
			this.timerViewModel = timerViewModel;
			this.Name = Resources.TimerTypeDay;

			// A null or non-daily recurrence falls back to DayPeriodic 1. That new interval is not
			// assigned to the parent here.
			this.Model = this.timerViewModel.Model.Recurrence as DailyTimeInterval ?? new DailyTimeInterval { DayPeriodic = 1 };

			this.SyncWithModel();
		}

		#endregion

		#region Properties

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
					this.model.DayPeriodic = this.repeatCount;
					this.Parent.SaveTimer();
				}
			}
		}

		/// <summary>
		/// The setter casts, so assigning any other ITimeInterval throws InvalidCastException.
		/// </summary>
		public ITimeInterval Model { get { return this.model; } set { this.model = (DailyTimeInterval)value; } }

		#endregion
		#region Fields

		private readonly ITimerViewModel timerViewModel;

		private DailyTimeInterval model;

		private int repeatCount;

		#endregion

		#region Public Methods and Operators

		public void SyncWithModel()
		{
			// Writes the field directly so that loading does not trigger the setter's save, then
			// raises the notification itself.
			this.repeatCount = this.model.DayPeriodic;

			this.RaisePropertyChanged(() => this.RepeatCount);
		}

		public void ReadValuesFromViewModel()
		{
		}

		#endregion
	}
}
