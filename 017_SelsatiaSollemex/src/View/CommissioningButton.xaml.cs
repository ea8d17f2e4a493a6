/*
 * Code-behind for the commissioning button. It builds the visual tree declared in XAML, then makes
 * the supplied OpenedProjectCommissioningButtonViewModel the DataContext, so every binding in that
 * XAML resolves against it.
 */
using Selsatia.Sollemex.Modules.Commissioning.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for CommissioningButton.xaml
    /// </summary>
    public partial class CommissioningButton
    {

        #region Public Constructors

        public CommissioningButton(OpenedProjectCommissioningButtonViewModel commissioningButtonViewModel)
        {
            InitializeComponent();

            DataContext = commissioningButtonViewModel;

        }

        #endregion Public Constructors

    }
}
