/*
 * Contract whose only member is a settable DateTime, BeginDate.
 */
using System;

namespace Sollemex.GdsChannels.Timer.Models
{
    public interface ITimerValidity
    {
        DateTime BeginDate { get; set; }
    }
}
