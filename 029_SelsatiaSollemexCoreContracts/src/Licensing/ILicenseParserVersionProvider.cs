namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System;

    /// <summary>
    /// Provides capabilities to get license version from a license file.
    /// </summary>
    public interface ILicenseParserVersionProvider
    {        
        /// <summary>
        /// Detecs the license format version of the license file.
        /// </summary>
        /// <param name="fileModel">The file to detect the format for.</param>
        Version GetVersion(IFileModel fileModel);
    }
}
