/*
 * Turns a parsed raw order model into a package component order.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentOrderFactory
    {
        IPackageComponentOrder Create(IRawOrderModel order);
    }
}
