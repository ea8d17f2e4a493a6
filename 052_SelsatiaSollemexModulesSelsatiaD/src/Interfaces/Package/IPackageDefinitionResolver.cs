namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    /// <summary>
    /// Lookup of package devices, functions, components and their channels in the available (definition) packages.
    /// </summary>
    public interface IPackageDefinitionResolver : IPackageResolverBase
    {
    }
}
