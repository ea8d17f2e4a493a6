/*
 * Single-occurrence interval that holds one DateTime, stored without any check.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    #region using

    using System;

    #endregion

    public class OnceTimeInterval : ITimeInterval
    {
        public DateTime Date { get; set; }
    }
}
