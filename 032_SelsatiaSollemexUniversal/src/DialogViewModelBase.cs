using System;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Base of the modal dialog view models: the dialog service shows the view named by ViewName
    /// and closes it when the view model raises CloseRequested.
    /// </summary>
    public abstract class DialogViewModelBase<TResult> : NotifyBindableBase, IDialogViewModel<TResult>
    {
        public event EventHandler<ModalDialogEventArgs> CloseRequested;

        public string ViewName { get; protected set; }

        /// <summary>
        /// Closes the dialog with the given result.
        /// </summary>
        public void Close(TResult result)
        {
            CloseRequested?.Invoke(this, new ModalDialogEventArgs(result));
        }

        protected void Close()
        {
            Close(default(TResult));
        }

        /// <summary>
        /// Closes the dialog as cancelled.
        /// </summary>
        protected void Cancel()
        {
            CloseRequested?.Invoke(this, new ModalDialogEventArgs(default(TResult)) { IsCanceled = true });
        }

        /// <summary>
        /// How the dialog was closed: with a result, cancelled, or with an exception.
        /// </summary>
        public class ModalDialogEventArgs : EventArgs
        {
            public ModalDialogEventArgs(TResult result)
            {
                Result = result;
            }

            public TResult Result { get; }

            public bool IsCanceled { get; set; }

            public Exception Exception { get; set; }
        }
    }
}
