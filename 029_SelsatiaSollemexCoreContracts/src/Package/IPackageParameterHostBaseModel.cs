namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Common type of the package models that hold parameters, either directly
    /// (<see cref="IPackageParameterHostModel"/>) or in parameter sets (<see cref="IPackageParameterSetsHostModel"/>).
    /// </summary>
    public interface IPackageParameterHostBaseModel
    {
    }
}
