/*
 * Supplies the end-user documentation tile's texts, icon key, sort order and enabled state to the
 * project-settings page, and starts documentation generation when its command executes.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.EndUserDoc.Report;
using Selsatia.Sollemex.Universal;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    /// <summary>
    /// Tile for the project-settings page that starts end-user documentation generation; it is
    /// shown only while the opened project has SyriTro set.
    /// </summary>
    public class EndUserDocumentationTileViewModel : IEndUserDocumentationTileViewModel
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEndUserDocumentation endUserDocumentation;

        public event PropertyChangedEventHandler PropertyChanged;

        public EndUserDocumentationTileViewModel(ICurrentProjectProvider currentProjectProvider, IEndUserDocumentation endUserDocumentation)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.endUserDocumentation = endUserDocumentation;

            // The command calls Generate directly, and the tile does not track when generation
            // finishes.
            OpenCommand = new RelayCommand(_ => GenerateEndUserDocumentation(), false);
        }

        public string MenuOpenString { get; }
        public string Loading => Resources.Resources.EndUserDocumentationGeneratingText;

        /// <summary>
        /// Evaluated on every read; false when no project is open or the opened project's SyriTro
        /// flag is false.
        /// </summary>
        public bool IsEnabled => currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false;

        public ICommand OpenCommand { get; }

        /// <summary>
        /// Constant true, so the tile never reports an unfinished state.
        /// </summary>
        public bool IsFinished => true;

        public string TileName => Resources.Resources.EndUserDocumentationTileName;

        public string TileDescription => Resources.Resources.EndUserDocumentationTileDescription;

        /// <summary>
        /// Looked up from the tile definitions on every read, using the key "EndUserDocumentation"
        /// and an empty second argument.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("EndUserDocumentation", "");

        public string IconResourceKey => "SelsatiaIconGeneralPrint";
        public string ItemKey => "QuickNavigationEndUserDocumentation";
        public bool NavigationlessItem => true;

        /// <summary>
        /// All generation work is delegated to the injected end-user documentation service.
        /// </summary>
        private void GenerateEndUserDocumentation()
        {
            endUserDocumentation.Generate();
        }
    }
}
