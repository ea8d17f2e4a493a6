/*
 * Concrete time-of-day data object that implements ITimerType on top of DeferredModelEventsBase.
 * As in the other data classes, every property getter calls the inherited Get with its declared
 * type, and every setter hands the value to Set, so no state lives in this class itself. The
 * offset group keeps each offset beside its direction, with start and end values kept apart.
 * GetDefault builds a point-in-time setting for the current minute.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using System;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    public class TimerType : DeferredModelEventsBase, ITimerType
    {
        public TimerTypeEnum SelectedType
        {
            get { return Get<TimerTypeEnum>(); }
            set { Set(value); }
        }

        #region Time
        public TimeSpan? Time
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        public TimeSpan? EndTime
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }
        #endregion

        #region Offset
        public TimeSpan? Offset
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        public TimerOffsetDirectionEnum? Direction
        {
            get { return Get<TimerOffsetDirectionEnum?>(); }
            set { Set(value); }
        }

        public TimeSpan? EndOffset
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        public TimerOffsetDirectionEnum? EndDirection
        {
            get { return Get<TimerOffsetDirectionEnum?>(); }
            set { Set(value); }
        }
        #endregion

        #region RandomTime
        public TimeSpan? AtEarliest
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        public TimeSpan? AtLatest
        {
            get { return Get<TimeSpan?>(); }
            set { Set(value); }
        }

        public bool RandomTimeFunction
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        #endregion

        /// <summary>
        /// gets a default timer type
        /// </summary>
        /// <returns></returns>
        public static ITimerType GetDefault()
        {
            // The type is PointInTime, and Time is built from the current local hour and minute
            // with seconds forced to zero, so a call at 09:05:42 gives 09:05:00. Offsets and
            // random window stay unassigned.
            return new TimerType()
            {
                SelectedType = TimerTypeEnum.PointInTime,
                Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0)
            };
        }
    }
}
