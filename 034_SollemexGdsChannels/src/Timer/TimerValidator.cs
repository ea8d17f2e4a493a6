/*
 * Validates the timers in the repository in two passes. First, each timer assigned to a channel
 * has its data-point values checked. Then the timers' channel identifiers are passed to the base
 * class's duplicate check. Errors are reported through SetError with the timer's name and id. The
 * base constructor receives fixed view and category strings.
 */
namespace Sollemex.GdsChannels.Timer
{
	#region using directives

	using System;
	using System.Globalization;
	using System.Linq;
	using Selsatia.Sollemex.ConfigurationServiceClient.Model;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.DataPoints;
	using Selsatia.Sollemex.Core.Contracts.Navigation;
	using Sollemex.GdsChannels.Common;
	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Sollemex.GdsChannels.Timer.ViewModels;
	#endregion

	public class TimerValidator : GdsChannelValidatorBase
	{
		#region Constructors and Destructors

		public TimerValidator(
			IGdsChannelRepositoryService gdsChannelRepositoryService,
			INavigationRequestCreator navigationRequestCreator,
			ICurrentProjectProvider currentProjectProvider)
			: base(gdsChannelRepositoryService, navigationRequestCreator, currentProjectProvider, "TimerContainer", "Timer")
		{
		}

		#endregion

		#region Methods

		protected override void InternalValidate()
		{
			// The collection is disposed when this block ends, so both passes must stay inside it.
			using (var timerCollection = GdsChannelRepositoryService.RetrieveTimers())
			{
				// Skips timers whose identifier is null, empty or equal to Guid.Empty.
				foreach (var timer in timerCollection.Where(timer => !string.IsNullOrEmpty(timer.ChannelIdentifier) && timer.ChannelIdentifier != Guid.Empty.ToString()))
				{
					this.ValidateTimer(timer);
				}

				// Unlike the loop above, this query drops only Guid.Empty identifiers, so null or
				// empty ones still reach the duplicate check.
				ValidateUniqueChannels(
					(from t in timerCollection where t.ChannelIdentifier != Guid.Empty.ToString() select t.ChannelIdentifier).ToList(),
					"TimerManagement",
					Resources.ValidationTwoManyTimer);
			}
		}

		private void ValidateTimer(TimerModel timer)
		{
			// Adds one error for the whole timer if any data point lacks a value. The loop below
			// still runs and can add further errors.
			if (timer.DataPoints.Any(dp => dp.Value == null))
			{
				this.SetError(timer.Name, timer.Id.Id, string.Format(CultureInfo.CurrentUICulture, Resources.TimerValidationDataPointWithOutValue, timer.Name));
			}

			foreach (var dataPoint in timer.DataPoints)
			{
				IDataPointModel dataPointModel = null;
				// A data point without a referenced object, or whose id is not found in the
				// repository, gets the no-data-points error and is skipped.
				if (dataPoint.DataPoint.Object != null)
				{
					dataPointModel = this.GdsChannelRepositoryService.Repository.GetById<IDataPointModel>(dataPoint.DataPoint.Object.Id);
				}

				if (dataPointModel == null)
				{
					this.SetError(timer.Name, timer.Id.Id, Resources.TimerValidationNoDataPoints);
					continue;
				}

				// Without a validation delegate, any value is accepted.
				if (dataPointModel.Validate == null)
				{
					continue;
				}

				// The value is validated with the invariant culture, but the error text is
				// formatted with the current culture.
				var message = dataPointModel.Validate(dataPoint.Value, CultureInfo.InvariantCulture);
				if (!string.IsNullOrEmpty(message))
				{
					this.SetError(timer.Name, timer.Id.Id, string.Format(CultureInfo.CurrentCulture, Resources.TimerValidationDataPointInvalidValue, dataPointModel.LogicalName, dataPoint.Value));
				}
			}
		}

		#endregion
	}
}
