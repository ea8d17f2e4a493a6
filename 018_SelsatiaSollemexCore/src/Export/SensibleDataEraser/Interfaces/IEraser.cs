/*
 * Per-file eraser: CanErase tests a full file name, and Execute processes a copied archive entry.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    internal interface IEraser
    {
        void Execute(IZipArchiveEntry copiedEntry);
        bool CanErase(string fullFileName);
    }
}
