/*
 * Holds the wizard templates and preselects the first; RunWizardCommand executes the checked
 * template and then closes the wizard through the view controller.
 */
namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    #region SystemNamespace

    using System.Linq;
    using System.Collections.Generic;
    using System.Windows.Input;

    #endregion SystemNamespace

    #region ProjectNamespace

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;
    using Selsatia.Sollemex.Universal.Types;
    using System;

    #endregion ProjectNamespace

    /// <summary>
    /// <see cref="IBuildingWizardViewModel"/>.
    /// </summary>
    public class BuildingWizardViewModel : IBuildingWizardViewModel
    {
        private IEnumerable<IBuildingWizardTemplate> templates;

        private IViewController viewController;

        public BuildingWizardViewModel(IEnumerable<IBuildingWizardTemplate> templates, IViewController viewController)
        {
            this.templates = templates;
            this.RunWizardCommand = new RelayCommand(ignored => this.RunWizard());
            this.viewController = viewController;
            // First throws when the sequence is empty, so at least one template is required; check
            // marks already on other templates are left unchanged.
            this.templates.First().IsChecked = true;
        }

        public IEnumerable<IBuildingWizardTemplate> Templates
        {
            get { return this.templates; }
        }

        public ICommand RunWizardCommand { get; private set; }

        private void RunWizard()
        {
            // Single throws unless exactly one template is checked; if Execute throws, the wizard
            // is not closed.
            this.templates.Single(template => template.IsChecked).Execute();

            this.viewController.CloseBuildingWizard();
        }
    }
}
