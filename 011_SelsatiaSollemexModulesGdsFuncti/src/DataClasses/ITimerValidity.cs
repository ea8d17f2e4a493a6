namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses
{
    using System;

    /// <summary>
    /// All three limits are nullable, so any may be left unset.
    /// </summary>
    public interface ITimerValidity
    {
        DateTime? Begin { get; set; }

        DateTime? End { get; set; }

        int? Occurrences { get; set; }
    }
}
