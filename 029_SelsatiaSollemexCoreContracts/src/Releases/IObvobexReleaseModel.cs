namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using System;

    /// <summary>
    /// Describes a release of the application
    /// </summary>
    public interface IObvobexReleaseModel
    {
        /// <summary>
        /// Gets the version of the release
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets the url of the release
        /// </summary>
        string Url { get; }
    }
}
