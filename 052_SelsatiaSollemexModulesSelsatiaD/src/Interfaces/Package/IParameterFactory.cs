/*
 * Creates a package parameter from a raw parameter, with an optional raw parameter set, and
 * updates an existing package parameter from a raw one.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IParameterFactory
    {
        IPackageParameterModelBase Create(IRawParameterModelBase parameterModel, IRawParameterSet parameterSet = null);

        void Update(IPackageParameterModelBase updateModel, IRawParameterModelBase rawModel);
    }
}
