/*
 * Contract for a timer setting that extends ISceneSetting. It combines time-of-day type, validity
 * span and recurrence with an integer trigger value.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    public interface ITimerConfiguration : ISceneSetting, INotifyPropertyChanged
    {
        ITimerType Type { get; set; }

        ITimerValidity Validity { get; set; }

        ITimerRecurrence Recurrence { get; set; }

        int TriggerValue { get; set; }
    }
}
