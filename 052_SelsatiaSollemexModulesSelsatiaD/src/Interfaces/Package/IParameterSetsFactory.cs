/*
 * Creates or updates a package parameter sets model from any number of raw parameter sets.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IParameterSetsFactory
    {
        IPackageParameterSetsModel Create(params IRawParameterSet[] parameterSets);

        void Update(IPackageParameterSetsModel updateModel, params IRawParameterSet[] rawModels);
    }
}
