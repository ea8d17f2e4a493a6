/*
 * Shows dialogs whose views are resolved from the Autofac container by the view model's ViewName.
 * The view model is either set as the view's DataContext or passed to a factory registered under
 * that name. View creation runs synchronously through Dispatch.Action at DataBind priority. The
 * async methods turn the view model's CloseRequested event, and the window's Closed event, into
 * the state of a TaskCompletionSource. Every dialog is shown through ShowView, which disables the
 * main window while the view controller shows the window. ShowProcessDialogAsync instead shows a
 * non-modal window while running work on the thread pool. The file dialog methods return tasks
 * that are already completed.
 */
using Autofac;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Core.Contracts;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using log4net;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

namespace Selsatia.Sollemex
{
    public class DialogService : IDialogService
    {
        #region fields

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DialogService));

        private readonly IComponentContext container;
        private readonly IMouseCursorFactory mouseCursorFactory;
        private readonly IApplication application;
        /// <summary>
        /// Lazy, so the view controller is only resolved the first time ShowView needs it.
        /// </summary>
        private readonly Lazy<IViewController> viewController;

        #endregion

        #region constructors

        public DialogService(IComponentContext container, IMouseCursorFactory mouseCursorFactory, Lazy<IViewController> viewController, IApplication application)
        {
            this.container = container;
            this.mouseCursorFactory = mouseCursorFactory;
            this.viewController = viewController;
            this.application = application;
        }

        #endregion

        #region IDialogService implementation

        /// <summary>
        /// The view is created synchronously (async: false) so that view is set before
        /// ShowDialogTask subscribes to it.
        /// </summary>
        public Task<TResult> ShowDialogAsync<TResult>(IDialogViewModel<TResult> viewModel)
        {
            Window view = null;

            Dispatch.Action(() => view = GetView(viewModel), DispatcherPriority.DataBind, async: false);

            return ShowDialogTask<IDialogViewModel<TResult>, TResult>(viewModel, view);
        }

        /// <summary>
        /// The view comes from a factory that receives the view model, instead of the view model
        /// being assigned as DataContext.
        /// </summary>
        public Task<MessageDialogCommand> ShowDialogWithViewModelAsync<T>(T viewModel) where T : IDialogViewModel<MessageDialogCommand>
        {
            Window view = null;

            Dispatch.Action(() => view = GetViewWithViewModel(viewModel), DispatcherPriority.DataBind, async: false);

            return ShowDialogTask<T, MessageDialogCommand>(viewModel, view);
        }

        /// <summary>
        /// How the task ends depends on the close arguments. An Exception faults the task, and
        /// IsCanceled true cancels it. Otherwise the task gets args.Result, or default(TResult)
        /// when args is null. A window closed any other way cancels the task.
        /// </summary>
        private Task<TResult> ShowDialogTask<T, TResult>(T viewModel, Window view) where T : IDialogViewModel<TResult>
        {
            var tcs = new TaskCompletionSource<TResult>();

            EventHandler<DialogViewModelBase<TResult>.ModalDialogEventArgs> handler = null;
            handler = (sender, args) =>
            {
                // The handler unsubscribes itself first, so a second CloseRequested cannot call
                // SetResult on a finished task, which would throw InvalidOperationException.
                viewModel.CloseRequested -= handler;
                if (args?.Exception != null)
                {
                    tcs.SetException(args.Exception);
                }
                else if (args?.IsCanceled == true)
                {
                    tcs.SetCanceled();
                }
                else
                {
                    tcs.SetResult(args != null ? args.Result : default(TResult));
                }

                // Closing raises Closed, whose handler calls TrySetCanceled. The task is already
                // complete by then, so TrySetCanceled returns false and the result stands.
                view.Close();
            };

            // ReSharper disable once AccessToModifiedClosure
            viewModel.CloseRequested += handler;
            view.Closed += (sender, args) =>
            {
                // A window closed by the user, not by the view model, ends the task as cancelled.
                viewModel.CloseRequested -= handler;
                // TrySetCanceled, because the task may already have been completed by the
                // CloseRequested handler.
                tcs.TrySetCanceled();
            };

            Dispatch.Action(() => ShowView(view), DispatcherPriority.DataBind);

            // Returned at once; it completes only when CloseRequested or Closed fires.
            return tcs.Task;
        }

        /// <summary>
        /// Creation, subscription and showing all run inside one dispatched action. CloseRequested
        /// only closes the view, and no result is passed back.
        /// </summary>
        public void ShowDialog(IDialogViewModel<MessageDialogCommand> viewModel)
        {

            Dispatch.Action(() =>
            {

                var view = GetView(viewModel);

                EventHandler<DialogViewModelBase<MessageDialogCommand>.ModalDialogEventArgs> handler = null;
                handler = (sender, args) =>
                {
                    viewModel.CloseRequested -= handler;
                    view.Close();
                };

                viewModel.CloseRequested += handler;
                ShowView(view);
            });
        }

        public TResult ShowDialog<TResult>(IDialogViewModel<TResult> viewModel)
        {
            return ShowDialog(viewModel, false);
        }

        /// <summary>
        /// dialogResult is captured by the handler. The value returned is whatever the handler has
        /// stored by the time the dispatched ShowView call returns, and default(TResult) if
        /// CloseRequested has not fired yet.
        /// </summary>
        public TResult ShowDialog<TResult>(IDialogViewModel<TResult> viewModel, bool dispatchAsync)
        {
            var dialogResult = default(TResult);

            Window view = null;
            Dispatch.Action(() => view = GetView(viewModel), DispatcherPriority.DataBind, async: false);


            EventHandler<DialogViewModelBase<TResult>.ModalDialogEventArgs> handler = null;
            handler = (sender, args) =>
            {
                viewModel.CloseRequested -= handler;
                Dispatch.Action(() => view.Close());
                dialogResult = args.Result;
            };

            // ReSharper disable once AccessToModifiedClosure
            viewModel.CloseRequested += handler;

            Dispatch.Action(() => ShowView(view), async: dispatchAsync);

            return dialogResult;
        }

        /// <summary>
        /// The owner falls back to the application's main window. The view is resolved as a
        /// SelsatiaWindow, checked, bound to the view model and shown non-modally while the owner
        /// is disabled. An exception from processCode is logged and the method returns null, since
        /// TResult is a class. In every case the view is closed, and the owner is re-enabled only
        /// if it was enabled before.
        /// </summary>
        public async Task<TResult> ShowProcessDialogAsync<TResult>(IProcessingViewModel viewModel, Func<Task<TResult>> processCode, Window owner = null) where TResult : class
        {
            var dialogOwner = owner ?? application.MainWindow;
            var view = container.ResolveNamed<SelsatiaWindow>(viewModel.ViewName);

            if (dialogOwner == null)
            {
                throw new InvalidOperationException("The application window has already been closed.");
            }

            if (view == null)
            {
                throw new InvalidOperationException($"The view '{viewModel.ViewName}' named in the view model '{viewModel.GetType()}' has not been registered in the dependency injection container.");
            }

            if (view.DataContext != null)
            {
                throw new InvalidOperationException($"the DataContext may not be set by a dependency injection container for modal dialogs, but it will be assigned by the dialog service class manually.");
            }

            view.DataContext = viewModel;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            view.Owner = dialogOwner;

            // Example: an owner that is already disabled, such as one behind another dialog, stays
            // disabled after this dialog ends.
            var mainWindowWasEnabled = dialogOwner.IsEnabled;
            dialogOwner.IsEnabled = false;
            view.Show();
            try
            {
                // processCode runs on a thread-pool thread that blocks on its Result. A failure
                // there arrives wrapped in an AggregateException, and the catch logs
                // GetMostInnerException's message and stack trace.
                return await Task.Run(() => processCode().Result);
            }
            catch (System.Exception ex)
            {
                Log.Error("Error occured during process dialog async was shown. Exception: " + ex.GetMostInnerException().Message + " : " + ex.GetMostInnerException().StackTrace);
            }
            finally
            {
                // Queued asynchronously at Normal priority, so the finally block does not wait for
                // the window to close.
                Dispatch.Action(() => view.Close(), priority: DispatcherPriority.Normal, async: true);

                if (mainWindowWasEnabled)
                {
                    dialogOwner.IsEnabled = true;
                    dialogOwner.Activate();
                }
            }
            // Reached only after the catch has logged an exception.
            return default(TResult);
        }

        /// <summary>
        /// ShowDialog blocks until the user closes the dialog, so the task is already complete when
        /// it is returned. A null or false result both cancel it, and awaiting a cancelled task
        /// throws TaskCanceledException.
        /// </summary>
        public Task<string> ShowOpenFileDialogAsync(string defaultExt, string filter, string title, bool checkIfFileExists)
        {
            var tcs = new TaskCompletionSource<string>();

            var dlgOpenFile = new OpenFileDialog
            {
                DefaultExt = defaultExt, Filter = filter, Title = title, CheckFileExists = checkIfFileExists
            };

            var dialogResult = dlgOpenFile.ShowDialog();

            if (dialogResult == true)
            {
                tcs.SetResult(dlgOpenFile.FileName);
            }
            else
            {
                tcs.SetCanceled();
            }

            return tcs.Task;
        }

        /// <summary>
        /// FilterIndex is 1-based, so 1 selects the first filter. AddExtension appends DefaultExt
        /// when the user types no extension, and OverwritePrompt asks before replacing an existing
        /// file.
        /// </summary>
        public Task<string> ShowSaveFileDialogAsync(string defaultFileName, string defaultExt, string filter, string title, string initialDirectory = null)
        {
            var tcs = new TaskCompletionSource<string>();

            var dialog = new SaveFileDialog
            {
                FileName = defaultFileName,
                DefaultExt = defaultExt,
                Filter = filter,
                Title = title,
                FilterIndex = 1,
                AddExtension = true,
                OverwritePrompt = true
            };

            // Whitespace or null leaves the dialog's own default directory.
            if (!string.IsNullOrWhiteSpace(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }
            var dialogResult = dialog.ShowDialog();

            if (dialogResult == true)
            {
                tcs.SetResult(dialog.FileName);
            }
            else
            {
                tcs.SetCanceled();
            }

            return tcs.Task;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Nothing is shown when the application has no main window.
        /// </summary>
        private void ShowView(Window view)
        {
            if (application.MainWindow != null)
            {
                // The prior enabled state is recorded so that a nested dialog does not re-enable a
                // main window an outer dialog disabled.
                var mainWindowWasEnabled = application.MainWindow?.IsEnabled ?? false;
                application.MainWindow.IsEnabled = false;

                // The commissioning window flag is cleared before the dialog is shown.
                if (viewController.Value.IsCommissioningWindowOpen)
                {
                    viewController.Value.IsCommissioningWindowOpen = false;
                }

                // The arrow cursor object is disposed once ShowWindow returns.
                using (mouseCursorFactory.Create(Cursors.Arrow))
                {
                    viewController.Value.ShowWindow(view);
                }

                if (mainWindowWasEnabled)
                {
                    application.SetMainWindowIsEnabled(true);
                    application.MainWindow?.Activate();
                }
            }
        }

        /// <summary>
        /// Rejects a view whose DataContext is already set, so that the view model assigned here is
        /// the view's only DataContext.
        /// </summary>
        private Window GetView<TResult>(IDialogViewModel<TResult> viewModel)
        {
            var view = container.ResolveNamed<Window>(viewModel.ViewName);

            if (view == null)
            {
                throw new InvalidOperationException($"The view '{viewModel.ViewName}' named in the view model '{viewModel.GetType()}' has not been registered in the dependency injection container.");
            }

            if (view.DataContext != null)
            {
                throw new InvalidOperationException("the DataContext may not be set by a dependency injection container for modal dialogs, but it will be assigned by the dialog service class manually.");
            }

            view.DataContext = viewModel;
            application.Annex(view);

            return view;
        }

        private Window GetViewWithViewModel<T>(T viewModel) where T : IDialogViewModel<MessageDialogCommand>
        {
            // The factory delegate registered under the view name is invoked with the view model.
            // A null delegate yields a null view and the exception below. Unlike GetView, there is
            // no DataContext check here.
            var viewResolver = container.ResolveNamed<Func<T, Window>>(viewModel.ViewName);

            var view = viewResolver?.Invoke(viewModel);

            if (view == null)
            {
                throw new InvalidOperationException($"The view '{viewModel.ViewName}' named in the view model '{viewModel.GetType()}' has not been registered in the dependency injection container or cannot be created.");
            }

            application.Annex(view);

            return view;
        }

        #endregion
    }
}
