/*
 * Exposes the available building wizard templates and the command that runs one.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface IBuildingWizardViewModel
    {
        IEnumerable<IBuildingWizardTemplate> Templates { get; }
        ICommand RunWizardCommand { get; }
    }
}
