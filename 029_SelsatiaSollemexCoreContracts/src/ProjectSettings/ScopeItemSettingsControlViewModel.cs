/*
 * Bundles a settings control, an optional further settings view and a sort index. It also exposes
 * the scope item view model taken from the settings control.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public class ScopeItemSettingsControlViewModel : IScopeItemSettingsControlViewModel
    {
        public ScopeItemSettingsControlViewModel(UserControl systemSettingUserControl, IProjectScopeFurtherSettingView furtherSystemSettingView, int sortIndex)
        {
            SystemSettingUserControl = systemSettingUserControl;
            SortIndex = sortIndex;
            // The as-cast yields null when the further view is not a UserControl.
            FurtherSystemSettingView = furtherSystemSettingView as UserControl;
            // This is a direct cast. It throws InvalidCastException if the control does not
            // implement IProjectScopeSettingView, and NullReferenceException if the control is
            // null.
            ScopeItemViewModel = ((IProjectScopeSettingView)systemSettingUserControl).ViewModel;
        }

        public IProjectScopeItemViewModel ScopeItemViewModel { get; }

        public UserControl SystemSettingUserControl { get; }

        public int SortIndex { get; }

        public UserControl FurtherSystemSettingView { get; }
    }
}
