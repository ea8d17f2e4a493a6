namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// A component located in a building; it holds sub components and channel refs.
    /// </summary>
    public interface IComponentModel : IComponentModelBase, IComponentChangeId
    {
    }
}
