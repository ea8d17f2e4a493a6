namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using Selsatia.Sollemex.Core.Contracts.Package;

    /// <summary>
    /// Resolves release note urls. Call HasReleaseNote first, because GetPackageReleaseNoteUrl is
    /// only meaningful when a note exists. Application notes are resolved by the version string.
    /// </summary>
    public interface IReleaseNoteService
    {
        /// <summary>
        /// Checks whether a release note exists for the package
        /// </summary>
        /// <param name="package">package to check</param>
        /// <returns>true if a release note exists</returns>
        bool HasReleaseNote(IPackageInformation package);

        /// <summary>
        /// Gets the url of the release note of the package
        /// </summary>
        /// <param name="package">package of the release note</param>
        /// <returns>url of the release note</returns>
        string GetPackageReleaseNoteUrl(IPackageInformation package);

        /// <summary>
        /// Gets the url of the application release note of the given version
        /// </summary>
        /// <param name="version">application version</param>
        /// <returns>url of the release note</returns>
        string GetObvobexReleaseNoteUrl(string version);
    }
}
