/*
 * Opens a modal confirmation dialog when an interaction request fires with a DialogConfirmation
 * context. It binds the dialog to that context and calls the request's callback once the dialog
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Style.DialogHelper
{
    public class ConfirmationDialogAction : TriggerAction<FrameworkElement>
    {
        protected Window GetChildWindow(INotification notification)
        {
            var window = CreateWindow();
            window.DataContext = notification;
            // The owner is the first window in the application's window list and is disabled while
            // the dialog is shown.
            window.Owner = Application.Current.Windows[0];
            return window;
        }

        protected override void Invoke(object parameter)
        {
            var args = parameter as InteractionRequestedEventArgs;

            if (args == null)
                return;

            var dialogConfirmation = args.Context as DialogConfirmation;
            if (dialogConfirmation != null)
            {
                // The DialogOpened flag blocks a second dialog for the same context; it is set
                // here and not cleared here.
                if (dialogConfirmation.DialogOpened)
                    return;

                dialogConfirmation.DialogOpened = true;

                Window childWindow = GetChildWindow(args.Context);

                EventHandler closedHandler = null;
                // The handler detaches itself before calling back, so the callback runs once per
                // dialog.
                closedHandler = (o, e) =>
                {
                    childWindow.Closed -= closedHandler;
                    args.Callback();
                };

                childWindow.Closed += closedHandler;

                using (MouseCursor.Create())
                {
                    // Only an enabled owner is disabled and re-enabled, so an owner that was
                    // already disabled stays disabled afterwards.
                    if (childWindow.Owner.IsEnabled)
                    {
                        childWindow.Owner.IsEnabled = false;
                        childWindow.ShowDialog();
                        childWindow.Owner.IsEnabled = true;
                    }
                    else
                    {
                        childWindow.ShowDialog();
                    }
                }
            }
        }

        private Window CreateWindow()
        {
            var window = new ConfirmationDialog();
            return window;
        }
    }
}
