/*
 * Turns parsed raw slot definitions into the package slots definitions model.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IDefinitionSlotsFactory
    {
        IPackageSlotsDefinitionsModel Create(IRawSlotsDefinitions slotsDefinitions);
    }
}
