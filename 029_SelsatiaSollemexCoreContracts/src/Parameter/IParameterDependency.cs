namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Names another parameter and the condition on it that a parameter depends on (the condition value:
    /// string.Empty enables, "#0" inverts the parameter value); the package's parameter dependency under the name the
    /// parameter dependencies factory gives it.
    /// </summary>
    public interface IParameterDependency : Package.IPackageParameterDependency
    {
    }
}
