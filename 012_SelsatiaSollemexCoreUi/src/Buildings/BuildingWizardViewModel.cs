/*
 * Lets the user pick one building wizard template and run it. The constructor checks the first
 * template; the run command executes the single checked template and then asks the view controller
 * to close the wizard.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Contracts;
    using Interfaces.Buildings;
    using Universal;


    public class BuildingWizardViewModel : IBuildingWizardViewModel
    {
        #region Construction

        public BuildingWizardViewModel(IEnumerable<IBuildingWizardTemplate> templates,
                                       IViewController viewController)
        {
            this.templates = templates;
            this.RunWizardCommand = new RelayCommand(ignored => RunWizard(), false);
            this.viewController = viewController;
            // Checking a template up front lets RunWizard's Single find a match from the start. An
            // empty template sequence makes First throw here.
            this.Templates.First().IsChecked = true;
        }

        #endregion

        #region IBuildingWizardViewModel Members

        public IEnumerable<IBuildingWizardTemplate> Templates
        {
            get { return this.templates; }
        }

        public ICommand RunWizardCommand { get; private set; }

        #endregion

        #region Internal members

        private void RunWizard()
        {
            // Single throws if no template or more than one is checked, so the view must keep
            // exactly one checked.
            this.templates.Single(template => template.IsChecked).Execute();
            this.viewController.CloseBuildingWizard();
        }

        private readonly IEnumerable<IBuildingWizardTemplate> templates;
        private readonly IViewController viewController;

        #endregion
    }
}
