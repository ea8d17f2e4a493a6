/*
 * Picks a license parser based on the file's format version.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface ILicenseParserFactory
    {
        ILicenseModelParser GetParserByVersion(IFileModel licenseFile);
    }
}
