/*
 * Contract for when a timer fires within a day. SelectedType sits beside nullable start and end
 * times, offsets with directions, and an earliest-to-latest window that is paired with the
 * RandomTimeFunction flag.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    public interface ITimerType
    {
        TimerTypeEnum SelectedType { get; set; }

        TimerOffsetDirectionEnum? Direction { get; set; }

        TimerOffsetDirectionEnum? EndDirection { get; set; }

        #region Time
        TimeSpan? Time { get; set; }
        TimeSpan? EndTime { get; set; }
        #endregion

        #region Offset
        TimeSpan? Offset { get; set; }

        TimeSpan? EndOffset { get; set; }
        #endregion

        #region RandomTime
        TimeSpan? AtEarliest { get; set; }
        TimeSpan? AtLatest { get; set; }
        bool RandomTimeFunction { get; set; }
        #endregion // RandomTime
    }
}
