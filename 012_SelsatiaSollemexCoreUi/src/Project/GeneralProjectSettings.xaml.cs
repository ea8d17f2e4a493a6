/*
 * A settings view that tells its view model whether it is the selected tab. On Loaded it finds the
 * enclosing tab control and subscribes to its selection changes. Each change then sets
 * IsTabSelected to true only when the selected item is a GeneralProjectSettings. Its sort hint
 * "100" orders it among the region's views.
 */
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Prism.Ioc;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    [ViewSortHint("100")]
    public partial class GeneralProjectSettings : UserControl
    {
        public GeneralProjectSettings(IGeneralProjectSettingsViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
            this.Loaded += this.GeneralProjectSettings_Loaded;
        }

        private void GeneralProjectSettings_Loaded(object sender, RoutedEventArgs e)
        {
            SelsatiaTabControl tabControl = UiHelper.GetVisualParent<SelsatiaTabControl>(this);
            if (tabControl != null)
            {
                // Loaded can fire more than once, so the handler is removed before being added to
                // avoid receiving each selection change several times.
                tabControl.SelectionChanged -= this.TabControl_SelectionChanged;
                tabControl.SelectionChanged += this.TabControl_SelectionChanged;
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelsatiaTabControl tabControl = sender as SelsatiaTabControl;
            if (tabControl != null)
            {
                // The check is by type, so any GeneralProjectSettings instance being selected
                // counts as selected.
                GeneralProjectSettings item = tabControl.SelectedItem as GeneralProjectSettings;
                if (this.DataContext == null)
                {
                    return;
                }

                ((IGeneralProjectSettingsViewModel)this.DataContext).IsTabSelected = item != null;
            }
        }
    }
}
