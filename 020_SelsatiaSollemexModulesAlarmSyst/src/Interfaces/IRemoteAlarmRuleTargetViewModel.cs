/*
 * Base of every rule target view model: a read-only IsChecked, a settable IsEnabled, a bool
 * ValidateUpdatable check and UpdateModel.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.ComponentModel;
    using Selsatia.Sollemex.Core.Contracts;


    public interface IRemoteAlarmRuleTargetViewModel : IViewModel, INotifyPropertyChanged
    {
        bool IsChecked { get; }
        bool IsEnabled { get; set; }

        bool ValidateUpdatable();

        void UpdateModel();
    }
}
