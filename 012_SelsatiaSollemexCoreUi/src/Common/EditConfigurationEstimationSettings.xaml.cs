namespace Selsatia.Sollemex.Core.Ui.Common
{
    using System.Windows;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.CustomControls;

    /// <summary>
    ///    Represents the <see cref="EditConfigurationEstimationSettings" /> class.
    /// </summary>
    public partial class EditConfigurationEstimationSettings
    {
        /// <summary>
        ///    Initializes a new instance of the <see cref="EditConfigurationEstimationSettings" /> class.
        /// </summary>
        /// <param name="viewModel">The <see cref="IEditConfigurationEstimationSettingsViewModel" />.</param>
        public EditConfigurationEstimationSettings(IEditConfigurationEstimationSettingsViewModel viewModel)
        {
            // The DataContext is set before InitializeComponent so that bindings created while the
            // XAML loads resolve against the view model straight away. This window cannot be built
            // without a view model.
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        private void CloseButtonHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
