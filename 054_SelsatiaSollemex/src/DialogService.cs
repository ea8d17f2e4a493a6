namespace Selsatia.Sollemex
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows;

    using Autofac;

    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.DependencyInjection;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    using Microsoft.Win32;

    /// <summary>
    ///     Represents a service which manages the visualization of dialogue windows.
    /// </summary>
    [Module]
    public class DialogService : IDialogService
    {
        private readonly IComponentContext container;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DialogService" /> class.
        /// </summary>
        /// <param name="container">
        ///     The container providing objects to inject in order to construct a dialog service.
        /// </param>
        public DialogService(IComponentContext container)
        {
            this.container = container;
        }

        /// <summary>
        ///     Creates a modal dialog from the view specified in the given view model, initializes it with the view model and
        ///     shows it.
        /// </summary>
        /// <typeparam name="TResult">
        ///     The result type of the dialog view model.
        /// </typeparam>
        /// <param name="viewModel">
        ///     The view model to that the view has to be found and that it is initialized with.
        /// </param>
        /// <returns>
        ///     A task implementing the <see cref="Task" /> pattern which will be finished as soon as the modal dialog is closed.
        ///     The task will contain the result of the given dialog view model.
        /// </returns>
        public Task<TResult> ShowDialogAsync<TResult>(IDialogViewModel<TResult> viewModel)
        {
            var tsc = new TaskCompletionSource<TResult>();
            // The view is looked up by the name the view model supplies, so every dialog window
            // must be registered under that name.
            var view = this.container.ResolveNamed<Window>(viewModel.ViewName);

            if (view == null)
            {
                throw new InvalidOperationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The view '{0}' named in the view model '{1}' has not been registered in the dependency injection container.",
                        viewModel.ViewName,
                        viewModel.GetType()));
            }

            // A resolved view must come without a DataContext, because the view model passed in is
            // the only one ever assigned here.
            if (view.DataContext != null)
            {
                throw new InvalidOperationException(
                    "the DataContext may not be set by a dependency injection container for modal dialogs, but it will be assigned by the dialog service class manually.");
            }

            view.DataContext = viewModel;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            EventHandler<DialogViewModelBase<TResult>.ModalDialogEventArgs> handler = null;

            handler = (s, e) =>
                {
                    // The handler detaches itself first, so a later close request from the same
                    // view model never closes the window or completes the task a second time.
                    viewModel.CloseRequested -= handler;
                    view.Close();

                    // An exception takes precedence over cancellation, and cancellation over a
                    // result.
                    if (e.Exception != null)
                    {
                        tsc.SetException(e.Exception);
                    }
                    else if (e.IsCanceled)
                    {
                        tsc.SetCanceled();
                    }
                    else
                    {
                        tsc.SetResult(e.Result);
                    }
                };

            viewModel.CloseRequested += handler;
            // The main window becomes the owner, which the CenterOwner start location above needs.
            view.Owner = Application.Current.MainWindow;

            // The main window is disabled only when it was enabled before, and is re-enabled and
            // activated only in that case, so a nested dialog leaves the disabled state to the
            // outer one. Both show calls block until the window closes, so the task is normally
            // finished by the time it is returned.
            if (Application.Current.MainWindow.IsEnabled)
            {
                Application.Current.MainWindow.IsEnabled = false;

                if (FeatureToggle.Instance["UseShowModal"])
                {
                    view.ShowModal();
                }
                else
                {
                    view.ShowDialog();
                }

                Application.Current.MainWindow.IsEnabled = true;
                Application.Current.MainWindow.Activate();
            }
            else
            {
                if (FeatureToggle.Instance["UseShowModal"])
                {
                    view.ShowModal();
                }
                else
                {
                    view.ShowDialog();
                }
            }

            // Closing the window without a close request cancels the dialog.
            if (!tsc.Task.IsCompleted)
            {
                viewModel.CloseRequested -= handler;
                tsc.SetCanceled();
            }

            return tsc.Task;
        }

        /// <inheritdoc />
        public Task<string> ShowOpenFileDialogAsync(string defaultExt, string filter, string title, bool checkIfFileExists)
        {
            var tsc = new TaskCompletionSource<string>();

            var dlg = new OpenFileDialog
            {
                DefaultExt = defaultExt,
                Filter = filter,
                Title = title,
                CheckFileExists = checkIfFileExists,
            };

            var result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool, so both false and null count as cancellation and
            // the task ends cancelled instead of returning an empty name.
            if (result == true)
            {
                tsc.SetResult(dlg.FileName);
            }
            else
            {
                tsc.SetCanceled();
            }

            return tsc.Task;
        }

        /// <inheritdoc />
        public Task<string> ShowSaveFileDialogAsync(string defaultFileName, string defaultExt, string filter, string title)
        {
            var tsc = new TaskCompletionSource<string>();

            var dialog = new SaveFileDialog
            {
                FileName = defaultFileName,
                DefaultExt = defaultExt,
                Filter = filter,
                Title = title,
                FilterIndex = 1,
                AddExtension = true,
                OverwritePrompt = true,
            };

            var result = dialog.ShowDialog();

            if (result == true)
            {
                tsc.SetResult(dialog.FileName);
            }
            else
            {
                tsc.SetCanceled();
            }

            return tsc.Task;
        }
    }
}
