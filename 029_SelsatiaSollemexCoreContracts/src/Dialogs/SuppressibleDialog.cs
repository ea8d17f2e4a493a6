/*
 * Dialogs a user can suppress; members take implicit values from 0 in declaration order, so
 * reordering them changes those values.
 */
namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  public enum SuppressibleDialog
  {
    AssistantSkipDeviceCertificateCheck,
    AssistantSkipStepIntroduction,
    OpenSoftwareConfigurationReaderDialog,
    AssistantHelpChapterDialog,
    HelpVideos
  }
}
