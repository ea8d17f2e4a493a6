/*
 * Backs a dialog shown when a close request meets running work. It keeps only plugins whose
 * GetState returns true and hands each a callback that closes the dialog with false. The buttons
 * it offers come from the plugins' nullable flags. For CloseObvobex all running plugins are
 * listed; for CloseProject only those that explicitly forbid closing the project. Each flag is
 * computed on first read and then cached, and the Show properties and the commands' CanExecute
 * checks read the same Lazy values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class WorkInProgressDialogViewModel
    {
        /// <summary>
        /// All three default to false, and the constructor replaces only those that fit the
        /// request; for example, ShowCloseProject stays false for a CloseObvobex request.
        /// </summary>
        private readonly Lazy<bool> canCloseObvobex = new Lazy<bool>(() => false);

        private readonly Lazy<bool> canCloseProject = new Lazy<bool>(() => false);

        private readonly Lazy<bool> canOpenInNewWindow = new Lazy<bool>(() => false);

        public WorkInProgressDialogViewModel(IEnumerable<IWorkInProgressPlugin> workInProgressPlugins,
                                             WorkInProgressCommandRequestEnum requestedCommand,
                                             Action<bool?> setResultAndCloseDialog,
                                             INewWindowManager newWindowManager)
        {
            IWorkInProgressPlugin[] allRunning = this.GetAllRunningWorkInProgressHandler(workInProgressPlugins).ToArray();
            allRunning.ForEach(
                p =>
                    {
                        // Lets a running plugin close the dialog itself, with result false.
                        p.SetCloseDialogAction(
                            () =>
                                {
                                    setResultAndCloseDialog(false);
                                });
                    });
            switch(requestedCommand)
            {
                case WorkInProgressCommandRequestEnum.CloseObvobex:
                    this.WorkInProgressPlugins = allRunning;
                    this.canCloseObvobex = new Lazy<bool>(
                        () =>
                        {
                            // A null flag means the plugin has no say; when no plugin answers, All
                            // over the empty set gives true.
                            return CheckIfAllAllowsCommand(allRunning, p => p.CanCloseObvobex);
                        });
                    break;
                case WorkInProgressCommandRequestEnum.CloseProject:
                    this.WorkInProgressPlugins = GetAllPluginsWhichPreventCloseProject(allRunning);

                    this.canOpenInNewWindow = new Lazy<bool>(
                        () =>
                        {
                            // Unlike canCloseProject, this needs at least one plugin with a
                            // non-null CanOpenNewWindow, and every such flag must be true.
                            return CheckIfThereIsAtLeastOneWhichSupportsCommandAndNoPluginProhibitsIt(
                                allRunning,
                                p => p.CanOpenNewWindow);
                        });
                    this.canCloseProject = new Lazy<bool>(
                        () =>
                        {
                            return CheckIfAllAllowsCommand(allRunning, p => p.CanCloseProject);
                        });
                    break;
                default:
                    // Only CloseObvobex and CloseProject are handled; any other request fails at
                    // construction.
                    throw new NotImplementedException(string.Format("the request {0} is not implemented", requestedCommand));
            }

            // Both close commands pass true to the result callback; only the new-window command
            // passes false.
            this.CloseObvobexCommand = new RelayCommand(_ => setResultAndCloseDialog(true), _ => this.canCloseObvobex.Value, false);
            this.CloseProjectCommand = new RelayCommand(_ => setResultAndCloseDialog(true),
                                                     _ => this.canCloseProject.Value,
                                                     false);
            this.OpenInNewWindowCommand = new RelayCommand(
                _ =>
                    {
                        // The dialog is closed with false before the new window is opened.
                        setResultAndCloseDialog(false);
                        newWindowManager.OpenNewWindow();
                    },
                _ => this.canOpenInNewWindow.Value,
                false);
        }

        public IWorkInProgressPlugin[] WorkInProgressPlugins { get; private set; }

        public ICommand CloseObvobexCommand { get; }

        public ICommand OpenInNewWindowCommand { get; }

        public ICommand CloseProjectCommand { get; }

        public bool ShowCloseObvobex => this.canCloseObvobex.Value;

        public bool ShowCloseProject => this.canCloseProject.Value;

        public bool ShowOpenNewWindow => this.canOpenInNewWindow.Value;

        private static bool CheckIfAllAllowsCommand(IWorkInProgressPlugin[] allRunning,
                                                    Func<IWorkInProgressPlugin, bool?> getFlag)
        {
            // For flags null, true, false this gives false; for null, true it gives true, and for
            // null, null it also gives true.
            return allRunning.Where(p => getFlag(p) != null).All(p => getFlag(p).Value);
        }

        private static bool CheckIfThereIsAtLeastOneWhichSupportsCommandAndNoPluginProhibitsIt(
            IWorkInProgressPlugin[] allRunning,
            Func<IWorkInProgressPlugin, bool?> getFlag)
        {
            // For flags null, null this gives false because Any finds no answer, while
            // CheckIfAllAllowsCommand gives true for the same input.
            return allRunning.Any(p => getFlag(p) != null) && allRunning.Where(p => getFlag(p) != null)
                                                                        .All(p => getFlag(p).Value);
        }

        private static IWorkInProgressPlugin[] GetAllPluginsWhichPreventCloseProject(
            IWorkInProgressPlugin[] allRunning)
        {
            // Keeps plugins whose CanCloseProject is explicitly false; null and true are left out.
            return allRunning.Where(p => (p.CanCloseProject != null) && !p.CanCloseProject.Value).ToArray();
        }

        private IWorkInProgressPlugin[] GetAllRunningWorkInProgressHandler(
            IEnumerable<IWorkInProgressPlugin> workInProgressPlugins)
        {
            return workInProgressPlugins.Where(p => p.GetState()).ToArray();
        }
    }
}
