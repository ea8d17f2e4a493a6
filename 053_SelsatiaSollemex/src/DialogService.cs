/*
 * Shows modal windows and standard file dialogs and wraps each outcome in a task. For view-model
 * dialogs, the window is resolved by name from the Autofac container and bound to the view model.
 * It closes when the view model raises CloseRequested, whose event arguments decide whether the
 * task gets a result, an exception or a cancellation. The application's main window owns the
 * dialog and is disabled while it is open. Each method blocks in ShowDialog, so the returned task
 * is already finished when the caller receives it.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Win32;

namespace Selsatia.Sollemex
{
    public class DialogService : IDialogService
    {
        private readonly IComponentContext container;

        public DialogService(IComponentContext container)
        {
            this.container = container;
        }

        public Task<TResult> ShowDialogAsync<TResult>(IDialogViewModel<TResult> viewModel)
        {
            var tsc = new TaskCompletionSource<TResult>();

            var view = container.ResolveNamed<Window>(viewModel.ViewName);
            if (view == null)
                throw new InvalidOperationException(
                    String.Format(CultureInfo.InvariantCulture,
                                  "The view '{0}' named in the view model '{1}' has not been registered in the dependency injection container.",
                                  viewModel.ViewName, viewModel.GetType()));
            // A DataContext already set by the container makes this throw instead of being
            // overwritten, so the window binds to the view model passed in.
            if (view.DataContext != null)
                throw new InvalidOperationException(
                    "the DataContext may not be set by a dependency injection container for modal dialogs, but it will be assigned by the dialog service class manually.");
            view.DataContext = viewModel;

            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Declared as null first so the lambda below can refer to itself and unsubscribe on
            // its first call, keeping later close requests from reaching it.
            EventHandler<DialogViewModelBase<TResult>.ModalDialogEventArgs> handler = null;

            // ReSharper disable once AccessToModifiedClosure
            handler = (s, e) =>
            {
                viewModel.CloseRequested -= handler;

                // Closing the window here is what makes the blocking ShowDialog call below return.
                view.Close();

                if (e.Exception != null)
                    tsc.SetException(e.Exception);
                else if (e.IsCanceled)
                    tsc.SetCanceled();
                else
                    tsc.SetResult(e.Result);
            };

            viewModel.CloseRequested += handler;

            view.Owner = Application.Current.MainWindow;
            // Disabled before the modal loop and re-enabled after it, so the main window takes no
            // input while the dialog is up and gets focus back afterwards.
            Application.Current.MainWindow.IsEnabled = false;

            // ShowDialog blocks until the window closes, so the returned task is normally already
            // completed; closing the window without a close request cancels it.
            view.ShowDialog();

            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.IsEnabled = true;

            if (!tsc.Task.IsCompleted)
            {
                // Detaching here keeps a later CloseRequested on this view model from trying to
                // complete a task that is already canceled.
                viewModel.CloseRequested -= handler;
                tsc.SetCanceled();
            }

            return tsc.Task;
        }

        public Task<string> ShowOpenFileDialogAsync(string defaultExt, string filter, string title, bool checkIfFileExists)
        {
            var tsc = new TaskCompletionSource<string>();

            var openDlg = new OpenFileDialog
                          {
                              DefaultExt = defaultExt,
                              Filter = filter,
                              Title = title,
                              CheckFileExists = checkIfFileExists,
                          };

            var result = openDlg.ShowDialog();
            // ShowDialog returns a nullable bool; only true counts as a chosen file, while false
            // or null cancel the task.
            if (result == true)
                tsc.SetResult(openDlg.FileName);
            else
                tsc.SetCanceled();

            return tsc.Task;
        }

        public Task<string> ShowSaveFileDialogAsync(string defaultFileName, string defaultExt, string filter, string title)
        {
            var tsc = new TaskCompletionSource<string>();

            var saveDlg = new SaveFileDialog
                          {
                              FileName = defaultFileName,
                              DefaultExt = defaultExt,
                              Filter = filter,
                              Title = title,
                              FilterIndex = 1,
                              AddExtension = true,
                              OverwritePrompt = true,
                          };

            var result = saveDlg.ShowDialog();
            if (result == true)
                tsc.SetResult(saveDlg.FileName);
            else
                tsc.SetCanceled();

            return tsc.Task;
        }
    }
}
