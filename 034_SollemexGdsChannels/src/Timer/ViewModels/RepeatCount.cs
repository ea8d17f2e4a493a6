/*
 * Validity option that ends a timer after a number of occurrences. It wraps the parent's
 * CountedTimerValidity, or a new one starting today with one occurrence. RepeatValue mirrors
 * Occurrences, and each changed value is written to the model and the parent is saved.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
	#region using directives

	using System;

	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Selsatia.Sollemex.Universal.Mvvm;

	#endregion

	public class RepeatCount : ViewModelBase, IRepeatType
	{
		#region Constructors and Destructors

		public RepeatCount(ITimerViewModel timerViewModel)
		{
			this.timerViewModel = timerViewModel;
			this.Name = Resources.RepeateCount;

			// A null parent view model or a validity of another type gives the default: today's
			// date and one occurrence.
			this.model = timerViewModel?.Model.Validity as CountedTimerValidity ?? new CountedTimerValidity { BeginDate = DateTime.Now.Date, Occurrences = 1 };

			this.ReadValuesFromModel();
		}

		#endregion

		#region Properties

		public string Name { get; set; }

		public int RepeatValue
		{
			get
			{
				return this.repeatValue;
			}

			set
			{
				if (this.SetProperty(ref this.repeatValue, value, () => this.RepeatValue))
				{
					// Runs only when SetProperty reports a change, so setting the same count again
					// neither writes nor saves.
					this.model.Occurrences = this.repeatValue;
					this.timerViewModel.SaveTimer();
				}
			}
		}

		public ITimerValidity Model { get { return this.model; } set { this.model = (CountedTimerValidity)value; } }

		#endregion
		#region Fields

		private readonly ITimerViewModel timerViewModel;

		private CountedTimerValidity model;

		private int repeatValue;

		#endregion

		#region Public Methods and Operators

		public void ReadValuesFromModel()
		{
			// Sets the field directly so that loading does not trigger a save, then raises the
			// notification.
			this.repeatValue = this.model.Occurrences;
			this.RaisePropertyChanged(() => this.RepeatValue);
		}

		#endregion
	}
}
