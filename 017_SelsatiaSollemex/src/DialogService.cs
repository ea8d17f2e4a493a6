using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows;

using Autofac;

using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

using Microsoft.Win32;

namespace Selsatia.Sollemex {
    /// <summary>
    /// This service provides functionality for showing a modal dialog to the user in a system independent way.
    /// </summary>
    /// <remarks>
    /// The <see cref="DialogService"/> makes use of the <see cref="Autofac.IComponentContext.ResolveNamed(string,System.Type,Autofac.Core.Parameter[])"/>
    /// in order to resolve the named dialog view for a given view model.
    /// The view model is passed to the view as the <see cref="FrameworkElement.DataContext"/>. The target dialog <see cref="Window"/> is then shown modally
    /// and the task result for the current async operation blocks until the view has closed.
    /// </remarks>
    public class DialogService : IDialogService {
        private readonly IComponentContext container;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogService"/> class.
        /// </summary>
        /// <param name="container">The dependency injection container to use.</param>
        public DialogService(IComponentContext container) {
            this.container = container;
        }

        /// <summary>
        /// Shows the modal dialog window for the specified view model.
        /// </summary>
        /// <typeparam name="TResult">The return result type of the dialog.</typeparam>
        /// <param name="viewModel">The view model to use for data binding.</param>
        /// <returns>A task that completes with the result of the dialog.</returns>
        /// <exception cref="InvalidOperationException">
        /// Thrown when there is no view for the given view model in the dependency injection container.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the DataContext for the specified view is not null.
        /// </exception>
        public Task<TResult> ShowDialogAsync<TResult>(IDialogViewModel<TResult> viewModel) {
            // The dialog is shown modally before this method returns, so the returned task is
            // already complete, faulted or canceled.
            var tsc = new TaskCompletionSource<TResult>();

            var view = container.ResolveNamed<Window>(viewModel.ViewName);
            if (view == null) {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The view '{0}' named in the view model '{1}' has not been registered in the dependency injection container.",
                        viewModel.ViewName,
                        viewModel.GetType()));
            }

            // The view must come from the container with no DataContext; the view model is
            // assigned here.
            if (view.DataContext != null) {
                throw new InvalidOperationException("the DataContext may not be set by a dependency injection container for modal dialogs, but it will be assigned by the dialog service class manually.");
            }

            view.DataContext = viewModel;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The handler is declared before it is assigned so the lambda can unsubscribe itself.
            // This makes the task complete only once; a second SetResult would throw.
            EventHandler<DialogViewModelBase<TResult>.ModalDialogEventArgs> handler = null;
            handler = (s, e) =>
                {
                    // The view closes before the task completes, so continuations never run while
                    // the dialog is still open.
                    viewModel.CloseRequested -= handler;
                    view.Close();

                    // unhandled exception
                    if (e.Exception != null) {
                        tsc.SetException(e.Exception);
                        return;
                    }
                    
                    // Cancel
                    if (e.IsCanceled) {
                        tsc.SetCanceled();
                        return;
                    }

                    // Successful
                    tsc.SetResult(e.Result);
                };

            viewModel.CloseRequested += handler;

            // The main window is the owner, so CenterOwner centers the dialog over it.
            view.Owner = Application.Current.MainWindow;

            // The main window is disabled and re-enabled only if it was enabled on entry. A nested
            // dialog opened while it is disabled therefore leaves it disabled for the outer
            // dialog.
            if (Application.Current.MainWindow.IsEnabled) {
                Application.Current.MainWindow.IsEnabled = false;
                // The feature toggle chooses between the ShowModal extension and WPF's ShowDialog.
                if (FeatureToggle.Instance["UseShowModal"]) {
                    view.ShowModal();
                } else {
                    view.ShowDialog();
                }
                Application.Current.MainWindow.IsEnabled = true;
                Application.Current.MainWindow.Activate();
            } else {
                if (FeatureToggle.Instance["UseShowModal"]) {
                    view.ShowModal();
                } else {
                    view.ShowDialog();
                }
            }

            // Closing the window without a close request cancels the dialog.
            if (!tsc.Task.IsCompleted) {
                viewModel.CloseRequested -= handler;
                tsc.SetCanceled();
            }

            return tsc.Task;
        }

        /// <summary>
        /// Blocks until the picker closes. A null or false result gives a canceled task, so
        /// awaiting it throws TaskCanceledException.
        /// </summary>
        public Task<string> ShowOpenFileDialogAsync(string defaultExt, string filter, string title, bool checkIfFileExists) {
            var tsc = new TaskCompletionSource<string>();
            var dlg = new OpenFileDialog {
                DefaultExt = defaultExt, Filter = filter, Title = title,
                CheckFileExists = checkIfFileExists
            };
                
            var result = dlg.ShowDialog();

            if(result == true) {
                tsc.SetResult(dlg.FileName);
            } else {
                tsc.SetCanceled();
            }
            return tsc.Task;
        }

        /// <summary>
        /// FilterIndex is 1-based, so the first filter is preselected. The extension is appended
        /// when missing, and overwriting an existing file asks first.
        /// </summary>
        public Task<string> ShowSaveFileDialogAsync(string defaultFileName, string defaultExt, string filter, string title) {
            var tsc = new TaskCompletionSource<string>();
            var dlg = new SaveFileDialog
                {
                    FileName = defaultFileName, DefaultExt = defaultExt, Filter = filter,
                    Title = title, FilterIndex = 1, AddExtension = true, OverwritePrompt = true
                };

            var result = dlg.ShowDialog();
            if (result == true) {
                tsc.SetResult(dlg.FileName);
            } else {
                tsc.SetCanceled();
            }
            return tsc.Task;
        }
    }
}
