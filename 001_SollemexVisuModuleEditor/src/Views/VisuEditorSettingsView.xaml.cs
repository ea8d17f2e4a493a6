namespace Sollemex.VisuModule.Editor.Views
{
    using System.Windows.Controls;

    using Sollemex.VisuModule.Editor.ViewModels;

    /// <summary>
    /// Interaction logic for VisuEditorSettingsView.xaml
    /// </summary>
    public partial class VisuEditorSettingsView : UserControl
    {
        /// <summary>
        /// Instance for visueditorsettingsview.
        /// </summary>
        public VisuEditorSettingsView()
        {
            // Also runs before the view-model constructor's body, so the components exist before
            // the DataContext is assigned.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VisuEditorSettingsView" /> class.
        /// </summary>
        /// <param name="tabViewModel">The tab view model.</param>
        public VisuEditorSettingsView(VisuEditorSettingsViewModel tabViewModel): this()
        {
            // Set after InitializeComponent, so bindings re-evaluate once when the view model
            // arrives.
            this.DataContext = tabViewModel;
        }
    }
}
