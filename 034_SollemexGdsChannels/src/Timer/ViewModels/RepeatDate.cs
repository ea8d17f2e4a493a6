/*
 * Validity option that ends a timer on a given date. It wraps the parent's TimeSpanTimerValidity,
 * or a new one that begins and ends today. It exposes EndDate as EndDateTime and reports through
 * IDataErrorInfo when the end lies before the parent's date. A changed end date is written and
 * saved at once; the error check runs only when the binding queries it, so an invalid date is
 * already saved when the message appears.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
	#region using directives

	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;

	using Sollemex.GdsChannels.Common;
	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Selsatia.Sollemex.Universal.Mvvm;

	#endregion

	public class RepeatDate : ViewModelBase, IRepeatType, IDataErrorInfo
	{
		#region Constructors and Destructors

		public RepeatDate(ITimerViewModel timerViewModel)
		{
			this.timerViewModel = timerViewModel;
			this.Name = Resources.RepeateDate;
			this.model = timerViewModel?.Model.Validity as TimeSpanTimerValidity ?? new TimeSpanTimerValidity { BeginDate = DateTime.Now.Date, EndDate = DateTime.Now.Date };

			this.ReadValuesFromModel();
		}

		#endregion

		#region Properties

		public DateTime EndDateTime
		{
			get
			{
				return this.endDateTime;
			}

			set
			{
				if (this.SetProperty(ref this.endDateTime, value, () => this.EndDateTime))
				{
					this.model.EndDate = this.endDateTime;
					this.timerViewModel.SaveTimer();
				}
			}
		}

		public string Name { get; set; }

		public ITimerValidity Model { get { return this.model; } set { this.model = (TimeSpanTimerValidity)value; } }

		public string Error { get; private set; }

        public string this[string columnName]
        {
            get
            {
                // Cleared on every query, so Error reflects only the last column asked about.
                this.Error = null;

                if (columnName == nameof(this.EndDateTime))
                {
                    // Compares the date part of the parent's DateTime with the full end value.
                    // With the parent on the 10th, an end on the 9th gives the error and an end on
                    // the 10th passes.
                    if (this.timerViewModel.DateTime.Date > this.EndDateTime)
	                {
	                    this.Error = Resources.ValidationEndDateError;
	                }
                }

                return this.Error;
            }
        }

        #endregion
        #region Fields

        private readonly ITimerViewModel timerViewModel;

		private DateTime endDateTime;

		private TimeSpanTimerValidity model;

		#endregion

		#region Public Methods and Operators

		public void ReadValuesFromModel()
		{
			// Field set directly so loading does not save.
			this.endDateTime = this.model.EndDate;
			this.RaisePropertyChanged(() => this.EndDateTime);
		}

		#endregion
	}
}
