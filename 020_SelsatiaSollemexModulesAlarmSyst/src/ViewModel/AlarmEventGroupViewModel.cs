/*
 * Adds grouping data to an alarm event view model: a sort index and section fixed at construction,
 * and an enabled flag kept in the base's Get/Set store. Every group starts enabled, because the
 * constructor sets IsEnabled to true after the base has stored the name, display name and icon.
 */
#nullable disable
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

public class AlarmEventGroupViewModel : AlarmEventViewModel, IAlarmEventGroupViewModel, IAlarmEventViewModel
{
    #region Properties

    public int UiSortIndex { get; }

    public AlarmEventGroupSection Section { get; }

    public bool IsEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    #endregion

    #region Constructor

    public AlarmEventGroupViewModel(string uniqueName, string displayName, string iconResource, int uiSortIndex,
        AlarmEventGroupSection section)
        : base(uniqueName, displayName, iconResource)
    {
        UiSortIndex = uiSortIndex;
        Section = section;
        IsEnabled = true;
    }

    #endregion
}
