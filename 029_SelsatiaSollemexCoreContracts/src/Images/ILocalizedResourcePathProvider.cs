/*
 * Maps a file name to a localized resource path string.
 */
namespace Selsatia.Sollemex.Core.Contracts.Images
{
    public interface ILocalizedResourcePathProvider
    {
        string Get(string fileName);
    }
}
