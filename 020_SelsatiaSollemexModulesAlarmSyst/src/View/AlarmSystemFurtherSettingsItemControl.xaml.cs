/*
 * A settings view for the alarm scope that presents an IAlarmSystemSettingsViewModel as a
 * project-scope item. Its SystemType is fixed to Alarm.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for AlarmSystemFurtherSettingsItemControl.xaml
    /// </summary>
    public partial class AlarmSystemFurtherSettingsItemControl : UserControl, IProjectScopeFurtherSettingView
    {
        #region [Properties]

        public IProjectScopeItemViewModel ViewModel { get; }
        public SystemTypeEnum SystemType => SystemTypeEnum.Alarm;

        #endregion

        #region [c'tor]

        /// <summary>
        /// ViewModel and DataContext refer to the same instance, and both are assigned before the
        /// XAML loads. The local variable only gives DataContext the item-view-model type.
        /// </summary>
        public AlarmSystemFurtherSettingsItemControl(IAlarmSystemSettingsViewModel viewModel)
        {
            IProjectScopeItemViewModel itemViewModel = viewModel;
            ViewModel = viewModel;
            DataContext = itemViewModel;
            InitializeComponent();
        }

        #endregion
    }
}
