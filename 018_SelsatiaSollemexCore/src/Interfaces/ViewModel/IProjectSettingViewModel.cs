/*
 * Declares project settings state: additional text, an email address list with a selected entry
 * and a hint, and both a command and an event for opening a mail client.
 */
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    public interface IProjectSettingViewModel
    {
        event EventHandler OpenMailClientEvent;

        string AdditionalText { get; set; }

        ObservableCollection<IEmailAddressViewModel> EmailAddresses { get; }

        IEmailAddressViewModel SelectedEmailAddress { get; set; }

        string EmailHint { get; set; }

        ICommand OpenEmailClientCommand { get; }
    }
}
