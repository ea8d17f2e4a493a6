/*
 * Password view model: holds the password text and a consistency flag, offers a save command, and
 * raises Notification events.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.Universal.Types;
    using System;
    using System.Security;
    using System.Windows.Input;

    public interface IPasswordViewModel
    {
		event EventHandler<NotifyActionPerformedEventArgs> Notification;

        ICommand SavePasswordCommand { get; }
        bool PasswordConstistently { get; set; }
        string Password { get; set; }

    }
}
