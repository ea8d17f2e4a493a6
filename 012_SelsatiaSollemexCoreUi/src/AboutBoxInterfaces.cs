/*
 * Dialog view model contract exposing a cancel command, settable header text and a message of any
 * type.
 */
using Selsatia.Sollemex.Universal;
using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui
{
    public interface IDefaultCancelDialogViewModel
    {
        ICommand CancelCommand { get; }

        object Message { get; set; }

        string HeaderText { get; set; }
    }
}
