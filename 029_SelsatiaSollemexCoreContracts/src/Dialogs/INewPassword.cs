/*
 * View model for entering a new password; it reports validation errors through
 * INotifyDataErrorInfo and supplies advice and hint texts.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  public interface INewPassword : INotifyDataErrorInfo
  {
    bool PasswordConsistent { set; get; }
    string NewEnteredPassword { set; get; }
    string ChangePasswordAdvice { get; }
    string SecurityInfoHint { get; }
  }
}
