/*
 * Read-only tile data for one license package: name, active flag, function and datapoint counts,
 * and an app-shop command.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
    public interface ILicensePackageTileViewModel
    {
        string DisplayName { get; }

        bool IsActive { get; }

        int FunctionAmount { get; }

        int DatapointAmount { get; }

        ICommand OpenAppShopCommand { get; }
    }
}
