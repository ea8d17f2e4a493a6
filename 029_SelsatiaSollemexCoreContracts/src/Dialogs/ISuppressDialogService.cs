/*
 * Records per-dialog suppression: DontShowAgainDialog and ShowAgainDialog change what IsSuppressed
 * reports for a SuppressibleDialog.
 */
namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  public interface ISuppressDialogService
  {
    void DontShowAgainDialog(SuppressibleDialog dialog);

    void ShowAgainDialog(SuppressibleDialog dialog);

    bool IsSuppressed(SuppressibleDialog dialog);
  }
}
