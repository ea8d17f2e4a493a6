/*
 * Provides the menu tile that opens the alarm diagnostics view. The constructor builds the weak
 * event listener collection and an open command. The command asks the navigation performer to show
 * the AlarmDiagnostics view in the "MiddleRegion" region. The tile texts come from the core and
 * module resources. Its sort index is looked up from the tile definitions under the
 * "AlarmDiagnostics" name and "AlarmSystemScope" scope.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Prism.Mvvm;
using CoreResources = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class AlarmDiagnosticsTileViewModel : BindableBase, IAlarmDiagnosticsTileViewModel
    {
        public AlarmDiagnosticsTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            WeakEventListenerCollection = new WeakEventListenerCollection();
            // The command ignores its parameter, and IsEnabled is always true, so the tile can
            // always be opened.
            OpenCommand = new RelayCommand(_ => navigationRequestPerformer.PerformNavigation(ViewNames.AlarmDiagnostics, "MiddleRegion"));
        }

        #region ITileViewModel
        public string MenuOpenString
        {
            get { return CoreResources.MenuOpenString; }
        }

        public string Loading
        {
            get { return CoreResources.Loading; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public ICommand OpenCommand
        {
            get;
        }
        /// <summary>
        /// Always true, so the tile never stays in a loading state.
        /// </summary>
        public bool IsFinished
        {
            get { return true; }
        }

        public string TileName
        {
            get { return CoreResources.AlarmDiagnosticsView; }
        }

        public string TileDescription
        {
            get { return Properties.Resources.AlarmDiagnosticsTileDescription; }
        }

        /// <summary>
        /// Computed again from the tile definitions on each read rather than cached.
        /// </summary>
        public int SortIndex
        {
            get { return TileviewDefinition.GetSortindex("AlarmDiagnostics", "AlarmSystemScope"); }
        }

        public string IconResourceKey
        {
            get { return "SelsatiaIconAlarmSupervision"; }
        }
        #endregion ITileViewModel

        #region IWeakEventListenerHost

        public WeakEventListenerCollection WeakEventListenerCollection
        {
            get;
        }

        #endregion
    }
}
