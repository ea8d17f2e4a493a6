/*
 * Removes a single XML entity from the device repository.
 */
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter
{
    internal interface IDeviceRepositoryRemoveOperation
    {
        void Execute(IXmlEntry entity);
    }
}
