using Selsatia.Sollemex.Interactivity.DialogHelper;
using Prism.Interactivity.InteractionRequest;
using System;

namespace Sollemex.VisuModule.Editor.Utility
{

  /// <summary>
  /// Extentsions to improve the work with the standard interaction requests.
  /// </summary>
  public static class InteractionRequestExtensions
  {
    /// <summary>
    /// Calls the interaction request with a confirmation dialog.
    /// </summary>
    /// <param name="interactionRequest">The interaction request which is called.</param>
    /// <param name="title">Title of the dialog.</param>
    /// <param name="content">Content of the dialog.</param>
    /// <param name="confirmButtonText">The text for the confirmation.</param>
    /// <param name="declineButtonText">The text for the decline.</param>
    /// <param name="doIfConfirmed">The action which should be executed if the action is confirmed.</param>
    public static void ConfirmWithDialog(this InteractionRequest<Confirmation> interactionRequest, string title, string content, string confirmButtonText, string declineButtonText, Action doIfConfirmed)
    {
      var message = new DialogConfirmation
      {
          Title = title,
          Content = content,
          ConfirmButtonText = confirmButtonText,
          DeclineButtonText = declineButtonText
      };

      // The callback runs once the dialog closes; declining or closing it leaves doIfConfirmed
      // uncalled.
      interactionRequest.Raise(message, confirmation =>
      {
        if (confirmation.Confirmed)
        {
          doIfConfirmed();
        }
      });
    }
  }
}
