namespace Selsatia.Sollemex.Core.Contracts.ChangeIcon
{
    /// <summary>
    /// The view shown inside the change icon popup.
    /// </summary>
    public interface IChangeIconContent
    {
    }
}
