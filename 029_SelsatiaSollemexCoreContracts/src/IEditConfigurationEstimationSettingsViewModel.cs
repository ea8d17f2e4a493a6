/*
 * Exposes the estimation settings for editing, with a command to save them.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IEditConfigurationEstimationSettingsViewModel
    {
        ICommand SaveCommand { get; }
        double ErrorQuotient { get; set; }
        int DefaultComponentEstimation { get; set; }
    }
}
