/*
 * Entry whose content is raw bytes rather than XML.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IBinEntry : IEntry
    {
        byte[] Content
        {
            get;
        }
    }
}
