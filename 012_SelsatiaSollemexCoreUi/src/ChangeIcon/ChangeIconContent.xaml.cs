/*
 * Change-icon view. The view model is set as DataContext before InitializeComponent, so bindings
 * resolve when the XAML loads.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using System.Windows.Controls;

    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;

    public partial class ChangeIconContent : UserControl, IChangeIconContent
    {
        /// <inheritdoc />
        public ChangeIconContent(IChangeIconContentViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
