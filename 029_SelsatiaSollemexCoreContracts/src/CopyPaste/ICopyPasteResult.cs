/*
 * Describes a paste outcome as a settable message, an error flag and a duplication count.
 */
namespace Selsatia.Sollemex.Core.Contracts.CopyPaste
{
   public interface ICopyPasteResult
   {
      string Message { get; set; }

      bool HasError { get; }

      int DuplicationCount { get; }
   }
}
