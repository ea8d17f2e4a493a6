namespace Selsatia.Sollemex.Core.Contracts.Device.ViewModel
{
    /// <summary>
    /// The search button view that a region shows; it is built around an <see cref="ISearchButtonViewModel"/>.
    /// </summary>
    public interface ISearchButtonUserControl
    {
    }
}
