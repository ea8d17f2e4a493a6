using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// factory to create parameter model representation from package parameter model representation
    /// </summary>
    public interface IParameterModelFactory
    {
        /// <summary>
        /// creates parameter model representation from package parameter model representation
        /// </summary>
        /// <param name="packageParameterSetModel">package's parameterset where the package parameter is defined in</param>
        /// <param name="packageParameterModel">package parameter model representation</param>
        /// <param name="counter">represents the index, among all indexed parameters of this host, 
        /// where the package parameter is used in.</param>
        /// <returns>parameter model (sollemex runtime representation of parameter)</returns>
        IParameterModel Create(IPackageParameterSetModel packageParameterSetModel,
            IPackageParameterModelBase packageParameterModel, int counter = 1,
            int parentNumber = 1, int lastIndex = 0);
    }
}
