using System;
using System.Windows;
using System.Windows.Controls;


namespace Selsatia.Sollemex.Core.Ui.Project
{
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// The remote access view contains the settings for remote access.
    /// </summary>
    public partial class RemoteAccessView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessView" /> class.
        /// </summary>
        public RemoteAccessView()
        {
            // Parameterless constructor leaves DataContext unset, so the Loaded handler's cast of
            // DataContext would fail unless something assigns it before loading.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAccessView" /> class.
        /// </summary>
        /// <param name="viewModel">
        /// The view model.
        /// </param>
        public RemoteAccessView(IViewModelIncarnator<IRemoteAccessViewModel> viewModel)
        {
            // DataContext is set before InitializeComponent so bindings created while the XAML
            // loads resolve against the incarnator from the start.
            DataContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Triggers when the control is being loaded.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnLoadedRemoteAccessView(object sender, EventArgs e)
        {
            ((IViewModelIncarnator<IRemoteAccessViewModel>)DataContext).ViewModel.RefreshViewModelData();
        }
    }
}
