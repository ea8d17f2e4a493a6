using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System.ComponentModel;

    /// <summary>
    /// ViewModel class for AlarmEvents
    /// </summary>
    public class AlarmEventViewModel : NotifyBindableBase, IAlarmEventViewModel
    {
        /// <summary>
        /// Initializes a new AlarmEventViewModel for the specified AlarmEvent
        /// </summary>
        public AlarmEventViewModel(string uniqueName, string displayName, string iconResource)
        {
            // The three display values are set once here and have no setters, so only IsChecked
            // can change and raise PropertyChanged after construction.
            Identifier = uniqueName;
            DisplayName = displayName;
            IconResource = iconResource;
        }

        /// <summary>
        /// Uniquename of the AlarmEvent
        /// </summary>
        public string Identifier { get; }
        /// <summary>
        /// Displayname of the AlarmEvent
        /// </summary>
        public string DisplayName { get; }
        /// <summary>
        /// IconResource of the AlarmEvent
        /// </summary>
        public string IconResource { get; }

        /// <summary>
        /// Indicates the activation status of the event. Sends a PropertyChanged Event
        /// </summary>
        [DefaultValue(false)]
        public bool IsChecked
        {
            // The value lives in the base class's store under the property name; renaming the
            // property without keeping nameof in both accessors would split get and set onto
            // different keys.
            get { return Get<bool>(nameof(IsChecked)); }
            set { Set(value, nameof(IsChecked)); }
        }
    }
}
