/*
 * Erases data from a file, given either by name or by stream, and returns an eraser result in both
 * cases.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    public interface IEraserService
    {
        IEraserResult Erase(string filename);
        IEraserResult Erase(IStream fileStream);
    }
}
