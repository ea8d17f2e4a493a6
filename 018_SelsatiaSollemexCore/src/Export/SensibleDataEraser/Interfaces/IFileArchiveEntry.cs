/*
 * An archive entry whose content can also be replaced with a byte array.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    internal interface IFileArchiveEntry : IZipArchiveEntry
    {
        void SetContent(byte[] value);
    }
}
