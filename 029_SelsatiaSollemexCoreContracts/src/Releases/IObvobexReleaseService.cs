namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using System.ComponentModel;

    /// <summary>
    /// Raises PropertyChanged when a new release becomes known.
    /// </summary>
    public interface IObvobexReleaseService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the new release of the application
        /// </summary>
        IObvobexReleaseModel NewRelease { get; }
    }
}
