using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.ViewModel;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaktionslogik für TopRegionView.xaml
    /// </summary>
    public partial class TopRegion
    {
        /// <summary>
        /// Parameterless constructor serves the XAML designer; it sets no DataContext and does not
        /// hook the Alt key.
        /// </summary>
        public TopRegion()
        {
            InitializeComponent();
        }

        public TopRegion(TopRegionMenuViewModel viewModel)
            : this()
        {
            DataContext = viewModel;

            // Subscribe to main window's alt key so we can turn on/off the accessibility cues for the menu.
            Application.Current.MainWindow.PreviewKeyDown += MainWindowPreviewKeyDown;
        }

        /// <summary>
        /// Toggles the accessibility access keys when menu alt key is pressed.
        /// </summary>
        private void MainWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt arrives as a system key, so e.Key would read Key.System; only SystemKey
            // identifies which Alt was pressed.
            if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
            {
                // Each Alt press flips the tag between null and the preview marker, so two presses
                // return the menu to its plain state.
                if (menuItemRoot.Tag == null)
                {
                    menuItemRoot.Tag = @"AccessKeyPreview";
                }
                else
                {
                    menuItemRoot.Tag = null;
                }
            }
        }
    }
}
