/*
 * Exposes three bindable commands: two ways to create a building structure, plus cancel.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel
{
    using System.Windows.Input;

    public interface IDeviceStructuredViewModel
    {
        ICommand CreateBuildingStructureCommand { get; }

        ICommand CreateStructureManuell { get; }

        ICommand CancelCommand { get; }
    }
}
