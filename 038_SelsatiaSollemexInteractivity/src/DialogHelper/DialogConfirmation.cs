/*
 * Extends Prism's Confirmation with button labels, default-button flags, an icon style name and a
 * list of options that a dialog can show alongside the question.
 */
using Prism.Interactivity.InteractionRequest;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Interactivity.DialogHelper
{
  public class DialogConfirmation : Confirmation
  {
    public DialogConfirmation()
    {
      ConfirmButtonText = "_Ok";
      DeclineButtonText = "_Cancel";
      NameOfSelsatiaDialogIconStyle = "SelsatiaDialogIconWarningStyle";
      // Cancel starts as the default button and ConfirmIsDefault stays false; nothing here keeps
      // both flags from being set.
      CancelIsDefault = true;
      // Options starts as an empty list, not null.
      Options = new List<DialogConfirmationOption>();
    }

    public string ConfirmButtonText { get; set; }

    public string DeclineButtonText { get; set; }

    public bool DialogOpened { get; set; }

    public bool ConfirmIsDefault { get; set; }

    public bool CancelIsDefault { get; set; }
              
    public IList<DialogConfirmationOption> Options { get; set; }

    public string NameOfSelsatiaDialogIconStyle { get; set; }
	}
}
