/*
 * Parses a file model into a license model.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface ILicenseModelParser
    {
        ILicenseModel Parse(IFileModel fileModel);
    }
}
