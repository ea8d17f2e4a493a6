/*
 * Start-screen tile that opens the security area configuration. Its OpenCommand asks the
 * navigation performer to show ConfigureSecurityView in the "MiddleRegion" region, and its texts
 * come from resources.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Prism.Mvvm;

    public class SecurityAreasTileViewModel : BindableBase, ISecurityAreasTileViewModel
    {
        public SecurityAreasTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();

            // The command ignores its parameter; the view name and region are fixed.
            this.OpenCommand = new RelayCommand(_ => navigationRequestPerformer.PerformNavigation(ViewNames.ConfigureSecurityView, "MiddleRegion"));
        }

        public string MenuOpenString => Resources.MenuOpenString;
        public string Loading => Resources.Loading;
        /// <summary>
        /// IsEnabled and IsFinished both report true unconditionally.
        /// </summary>
        public bool IsEnabled => true;
        public ICommand OpenCommand { get; }
        public bool IsFinished => true;
        public string TileName => Resources.ConfigureSecurityView;
        public string TileDescription => Sollemex.Modules.AlarmSystem.Properties.Resources.ConfigureSecurityTileDescription;
        /// <summary>
        /// Computed on each read from the ConfigureSecurityAreas entry in the AlarmSystemScope tile
        /// definitions.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("ConfigureSecurityAreas", "AlarmSystemScope");
        public string IconResourceKey => "SelsatiaIconAlarmSecurityAreas";
        public WeakEventListenerCollection WeakEventListenerCollection { get; }
    }
}
