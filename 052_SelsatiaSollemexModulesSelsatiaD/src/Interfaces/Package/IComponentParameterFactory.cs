namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    /// <summary>
    /// Creates the package parameter models of components and channel templates.
    /// </summary>
    public interface IComponentParameterFactory : IParameterFactory
    {
    }
}
