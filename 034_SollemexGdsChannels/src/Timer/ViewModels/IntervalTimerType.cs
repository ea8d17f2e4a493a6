/*
 * View model for the periodic recurrence. IntervalTime holds the interval as text. The
 * IDataErrorInfo indexer parses that text, enforces a minimum of one second, and only then writes
 * the model and saves the parent. The model therefore changes when the binding queries the error
 * for IntervalTime, not in the property setter. SyncWithModel goes the other way and formats the
 * model's interval as text.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
	#region using directives

	using System;
	using System.ComponentModel;
	using System.Globalization;

	using Sollemex.GdsChannels.Common;
	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Selsatia.Sollemex.Universal.Extensions;
	using Selsatia.Sollemex.Universal.Mvvm;

	#endregion

	internal class IntervalTimerType : ViewModelBase, ITimerType, IDataErrorInfo
	{
		#region Constructors and Destructors

		public IntervalTimerType(ITimerViewModel timerViewModel)
		{
			this.timerViewModel = timerViewModel;
			this.Name = Resources.TimerTypeInterval;
			// A non-periodic recurrence falls back to a one-second interval.
			this.model = this.timerViewModel.Model.Recurrence as PeriodicTimeInterval ?? new PeriodicTimeInterval { Interval = OneSec };

			this.SyncWithModel();
		}

		#endregion

		#region Properties

		public string Error { get; private set; }

		public string IntervalTime
		{
			get
			{
				return this.intervalTime;
			}

			set
			{
				// Only stores the text; parsing and saving happen in the indexer.
				this.SetProperty(ref this.intervalTime, value, () => this.IntervalTime);
			}
		}

		public ITimeInterval Model { get { return this.model; } set { this.model = (PeriodicTimeInterval)value; } }

		public string Name { get; set; }

		public ITimerViewModel Parent
		{
			get
			{
				return this.timerViewModel;
			}
		}

		public string this[string columnName]
		{
			get
			{
				// Error is cleared on every query, so it reflects only the most recently queried
				// column.
				this.Error = null;

				if (columnName == "IntervalTime")
				{
					// Parsed with the current culture, the same culture SyncWithModel formats
					// with, so displayed text parses back.
					var value = this.intervalTime.ToTimeSpan(CultureInfo.CurrentCulture);
					if (!value.HasValue)
					{
						this.Error = Resources.InvalidIntervalTimeMessage;
						return this.Error;
					}

					// Interval time must not be smaller than 1 second.
					if (value.Value < OneSec)
					{
						this.Error = Resources.InvalidIntervalTimeMessage;
						return this.Error;
					}

					// Skipping unchanged values avoids a save each time errors are requeried, such
					// as right after SyncWithModel.
					if (this.model.Interval != value.Value)
					{
						try
						{
							this.model.Interval = value.Value;
							this.Parent.SaveTimer();
						}
						catch (ArgumentOutOfRangeException)
						{
							// An ArgumentOutOfRangeException from the assignment or from the save
							// becomes the invalid-interval message. If the assignment throws,
							// SaveTimer is not reached.
							this.Error = Resources.InvalidIntervalTimeMessage;
						}
					}
				}

				return this.Error;
			}
		}

		#endregion

		#region Fields

		private static readonly TimeSpan OneSec = TimeSpan.FromSeconds(1);

		private readonly ITimerViewModel timerViewModel;

		private string intervalTime;

		private PeriodicTimeInterval model;

		#endregion

		#region Public Methods and Operators

		public void SyncWithModel()
		{
			var newValue = this.model.Interval.ToDisplayString(CultureInfo.CurrentCulture);

			// Raises a change only when the formatted text actually differs.
			if (this.intervalTime != newValue)
			{
				this.intervalTime = newValue;
				this.RaisePropertyChanged(() => this.IntervalTime);
			}
		}

		public void ReadValuesFromViewModel()
		{
		}

		#endregion
	}
}
