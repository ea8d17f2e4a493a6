using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// factory to create parameter sets model representation from package parameter sets model representation
    /// </summary>
    public interface IParameterSetsModelFactory
    {
        /// <summary>
        /// creates parameter sets model representation from package parameter sets model representation
        /// </summary>
        /// <param name="packageParameterSetsHostModel">package parameter sets model representation</param>
        /// <returns>parameter sets model (sollemex runtime representation of parameter sets)</returns>
        IParameterSetsModel Create(IPackageParameterSetsHostModel packageParameterSetsHostModel);
    }
}
