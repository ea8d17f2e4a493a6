using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// factory to create parameter set model representation from package parameter set model representation
    /// </summary>
    public interface IParameterSetModelFactory
    {
        /// <summary>
        /// creates parameter set model representation from package parameter set model representation
        /// </summary>
        /// <param name="packageParameterSetModel">package parameter set model representation</param>
        /// <returns>parameter set model (sollemex runtime representation of parameter set)</returns>
        IParameterSetModel Create(IPackageParameterSetModel packageParameterSetModel);
    }
}
