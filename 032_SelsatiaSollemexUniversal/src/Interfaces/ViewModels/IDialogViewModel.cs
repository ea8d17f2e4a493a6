/*
 * A dialog view model that names its view and raises CloseRequested with
 * DialogViewModelBase<TResult>.ModalDialogEventArgs, so it depends on that nested event-args type.
 */
using System;

namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface IDialogViewModel<TResult>
    {
        event EventHandler<DialogViewModelBase<TResult>.ModalDialogEventArgs> CloseRequested;
        string ViewName { get; }
    }
}
