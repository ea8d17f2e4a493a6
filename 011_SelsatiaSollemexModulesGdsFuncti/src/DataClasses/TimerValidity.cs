/*
 * Concrete validity data object for ITimerValidity. Each property's getter and setter go through
 * the inherited Get and Set, and GetDefault yields a validity that starts today.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    public class TimerValidity : DeferredModelEventsBase, ITimerValidity
    {
        public DateTime? Begin
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public DateTime? End
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public int? Occurrences
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public TimerValidityEnum SelectedValidity
        {
            get { return Get<TimerValidityEnum>(); }
            set { Set(value); }
        }

        /// <summary>
        /// gets a default timer validity
        /// </summary>
        /// <returns></returns>
        public static ITimerValidity GetDefault()
        {
            // The default uses the Begin kind, with Begin at local midnight today. End and
            // Occurrences are never assigned.
            return new TimerValidity()
            {
                SelectedValidity = TimerValidityEnum.Begin,
                Begin = DateTime.Now.Date
            };
        }
    }
}
