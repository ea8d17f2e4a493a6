namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using System.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// Fetches release data online. NewReleasesAvailable changes notify via PropertyChanged; Reset
    /// clears the state.
    /// </summary>
    public interface IOnlineReleaseFileProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a value indicating whether new releases are available
        /// </summary>
        bool NewReleasesAvailable { get; }

        /// <summary>
        /// Updates the release information
        /// </summary>
        Task UpdateAsync();

        /// <summary>
        /// Resets the release information
        /// </summary>
        void Reset();
    }
}
