/*
 * List item for one output's configuration that raises change notifications. UseDuration and the
 * string Duration are editable, each with its own update command, while the normally-open display,
 * duration enabling and the follow-up text are read-only.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using System.ComponentModel;
    using System.Windows.Input;

    public interface IOutputConfigDetailsViewModel : IListItemViewModel, INotifyPropertyChanged
    {
        ICommand UpdateUseDurationCommand { get; }
        ICommand UpdateDurationCommand { get; }
        bool ShowNormalyOpen { get; }
        bool EnableUseDuration { get; }
        bool UseDuration { get; set; }
        string Duration { get; set; }
        string ThenActionText { get; }
    }
}
