/*
 * Outcome of a paste: a settable message, an error flag and a duplication count.
 */
namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface ICopyPasteResult
    {
        string Message { get;set; }
        bool HasError { get; }
        int DuplicationCount { get; }
    }
}
