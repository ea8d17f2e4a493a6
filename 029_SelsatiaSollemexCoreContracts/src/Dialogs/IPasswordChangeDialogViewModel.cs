/*
 * Dialog view model contract holding an entered password, a device name and a consistency flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
    public interface IPasswordChangeDialogViewModel : IDialogBase
    {
        string EnteredPassword { get; set; }
        string DeviceName { get; set; }
        bool PasswordConsistent { get; set; }
    }
}
