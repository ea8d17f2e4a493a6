/*
 * View model contract behind the group address structure view: the view stores the chosen file
 * path on the import operation, then runs the import command; GroupAddresses is the displayed
 * collection.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IGroupAddressStructureViewModel
    {
        IImportOperation ImportGroupAddressOperation { get; }

        ICommand ImportGroupAddressesCommand { get; }

        IViewModelCollection<IGroupAddressViewModel> GroupAddresses { get; }
    }
}
