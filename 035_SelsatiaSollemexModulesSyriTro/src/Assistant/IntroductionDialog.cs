/*
 * Shows the introduction video dialog for an assistant step or the final commissioning hint,
 * resolving the video path through the localized path provider, unless the user has suppressed
 * step introductions.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts.Dialogs;
  using Selsatia.Sollemex.Resources;

  internal class IntroductionDialog : IIntroductionDialog
  {
    private readonly IAssistantStepIntroductionViewModel introductionDialog;
    private readonly IAssistantLocalizedPathProvider localizationService;
    private readonly ISuppressDialogService suppressDialogService;

    public IntroductionDialog(IAssistantStepIntroductionViewModel introductionDialog, 
      IAssistantLocalizedPathProvider localizationService,
      ISuppressDialogService suppressDialogService)
    {
      this.introductionDialog = introductionDialog;
      this.localizationService = localizationService;
      this.suppressDialogService = suppressDialogService;
    }

    public void Show(IAssistantStep step, bool showDialogExplicit = false)
    {
      // Step introductions are dispatched asynchronously; the final hint passes false for
      // dispatchAsync.
      Show(this.localizationService.Get(step.IntroductionVideoSource), step.IntroductionTitle, step.IntroductionDescription, true, showDialogExplicit);
    }
    public void ShowFinalHint()
    {
      Show(this.localizationService.Get("IntroductionCommissioning.mp4"), Resources.AssistantIntroductionDialogTitleCommissioning, Resources.AssistantIntroductionDialogDescriptionCommissioning, false, false);
    }

    private void Show(string path, string title, string details, bool dispatchAsync, bool showDialogExplicit = false)
    {
      // An explicit request bypasses the suppression setting. Otherwise the single
      // AssistantSkipStepIntroduction setting silences both step introductions and the final hint,
      // and the final hint never passes the explicit flag.
      if (showDialogExplicit || !this.suppressDialogService.IsSuppressed(SuppressibleDialog.AssistantSkipStepIntroduction))
        this.introductionDialog.ShowDialog(path, title, details, dispatchAsync);
    }
  }
}
