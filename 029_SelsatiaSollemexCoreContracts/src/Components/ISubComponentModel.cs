namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// A sub component that belongs to a <see cref="IComponentModel"/>.
    /// </summary>
    public interface ISubComponentModel : IComponentModelBase
    {
    }
}
