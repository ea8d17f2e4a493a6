/*
 * Dialog base with a settable flag for showing an error icon.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IMessageDialogViewModel : IDialogBase
    {
        bool ShowErrorIcon { get; set; }
    }
}
