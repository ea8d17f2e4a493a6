namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  /// <summary>
  /// VM for the PasswordEnterDialog when it enters, sets or changes a project's password.
  /// </summary>
  public interface IProjectPasswordEnterDialogViewModel : IPasswordEnterDialogViewModel
  {
  }
}
