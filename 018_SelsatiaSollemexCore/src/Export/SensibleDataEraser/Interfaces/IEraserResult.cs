/*
 * Outcome of an erase run: a settable file name, a failure flag and a Delete operation.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces
{
    public interface IEraserResult
    {
        string FileName { get; set; }
        bool Failed { get; }
        void Delete();
    }
}
