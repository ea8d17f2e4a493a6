/*
 * Bindable item for one alarm event. The identifier, display text and icon key are fixed at
 * construction, for example "ALARM_FIRE" when built by the external-detector factory. Only
 * IsChecked can change, and it is stored through the base class's Get and Set helpers.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class AlarmEventViewModel : NotifyBindableBase, IAlarmEventViewModel
    {
        #region constructor
        public AlarmEventViewModel(string uniqueName, string displayName, string iconResource)
        {
            Identifier = uniqueName;
            DisplayName = displayName;
            IconResource = iconResource;
        }
        #endregion

        #region public properties
        public string Identifier { get; }
        public string DisplayName { get; }
        public string IconResource { get; }
        public bool IsChecked
        {
            get => Get<bool>();
            set => Set(value);
        }
        #endregion
    }
}
