namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Finder for package parameters.
    /// </summary>
    public interface IPackageParameterFinder
    {
        /// <summary>
        /// Gets the parameter by its id.
        /// </summary>
        IPackageParameterModelBase GetParameter(IPackageParameterHostBaseModel parameterHost, string parameterId, string parameterSetKey = null);
    }
}
