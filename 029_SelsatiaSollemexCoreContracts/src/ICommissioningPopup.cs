namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// The view of the commissioning popup.
    /// </summary>
    public interface ICommissioningPopup
    {
    }
}
