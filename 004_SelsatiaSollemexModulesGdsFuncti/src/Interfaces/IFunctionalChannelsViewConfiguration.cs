/*
 * View settings with change notification that tell the functional channels view whether to show
 * the timer and scene set areas.
 */
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

public interface IFunctionalChannelsViewConfiguration : INotifyPropertyChanged, IViewConfiguration
{
    Visibility ShowTimer { get; }

    Visibility ShowSceneSets { get; }
}
