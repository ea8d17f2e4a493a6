using System.Windows;

using Selsatia.Sollemex.Models;
using Selsatia.Sollemex.Universal;

using Microsoft.Practices.Prism;

using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;

namespace Sollemex.LegacyModule.Building.View
{
    /// <summary>
    /// Interaction logic for BuildingWizardDialog.xaml
    /// </summary>
    public partial class BuildingWizardDialog
    {
        #region Constructors

        /// <summary>
        ///   The window for create a building wizard.
        /// </summary>
        /// <param name="buildingWizardViewModel">structure view model</param>
        public BuildingWizardDialog( IBuildingWizardViewModel buildingWizardViewModel )
            : this()
        {
            // Chains to the parameterless constructor first, so the view exists before the view
            // model is attached.
            this.DataContext = buildingWizardViewModel;
        }

        public BuildingWizardDialog()
        {
            this.InitializeComponent();

            // Copies the main window's icon, so Application.Current.MainWindow must be set before
            // this dialog is created.
            this.Icon = Application.Current.MainWindow.Icon;
        }

        #endregion
    }
}
