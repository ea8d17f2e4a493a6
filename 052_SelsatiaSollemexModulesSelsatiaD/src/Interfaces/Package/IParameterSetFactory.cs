/*
 * Creates a package parameter set from a raw one, or updates a given one from raw data.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IParameterSetFactory
    {
        IPackageParameterSetModel Create(IRawParameterSet parameterSet);

        void Update(IPackageParameterSetModel updateModel, IRawParameterSet rawModel);
    }
}
