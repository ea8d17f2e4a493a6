using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// IsEnabled hides the base member with new and is settable here. Implementations may answer
    /// the two declarations separately.
    /// </summary>
    public interface IAlarmEventGroupViewModel : IAlarmEventViewModel
    {
        /// <summary>
        /// Gets value for ui sort index.
        /// </summary>
        int UiSortIndex { get; }

        /// <summary>
        /// Get value for the widget group.
        /// </summary>
        AlarmEventGroupSection Section { get; }

        /// <summary>
        /// If false then the event will not be shown -> not loaded.
        /// </summary>
        new bool IsEnabled { get; set; }
    }
}
