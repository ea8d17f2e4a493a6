/*
 * Validity option with no end date. It keeps the parent's validity when that is an
 * OpenEndTimerValidity and otherwise creates one beginning today. Unlike the other repeat types,
 * it derives from Prism's BindableBase, raises no notifications and never saves the parent.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
    #region using directives

    using System;
    using Sollemex.GdsChannels.Common;
    using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
    using Microsoft.Practices.Prism.Mvvm;
    #endregion
    public class RepeatNever : BindableBase, IRepeatType
    {
		#region Constructors and Destructors

		public RepeatNever(ITimerViewModel timerViewModel)
		{
			// The parent's Model is read below, so a null parent is rejected at once.
			if (timerViewModel == null)
			{
				throw new ArgumentNullException(nameof(timerViewModel));
			}

			this.Name = Resources.RepeateNever;
			// Matches on the runtime type's simple name. A null validity takes the default branch.
			this.Model = timerViewModel.Model.Validity?.GetType().Name == typeof(OpenEndTimerValidity).Name
				? timerViewModel.Model.Validity as OpenEndTimerValidity
				: new OpenEndTimerValidity { BeginDate = DateTime.Now.Date };
		}

		#endregion

        #region Properties

        public string Name { get; set; }

		public ITimerValidity Model { get { return this.model; } set { this.model = (OpenEndTimerValidity)value; } }

		#endregion
		#region Fields

		private OpenEndTimerValidity model;

		#endregion

		#region Public Methods and Operators

		public void ReadValuesFromModel()
        {
            
        }

        #endregion
    }
}
