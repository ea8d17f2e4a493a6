/*
 * Imports logic node package zip files that the user picks. The view model sends the files to the
 * package container service, turns the node extraction result and the license result into messages
 * through two result handlers, and reports them. More than one file gets a summary dialog. A
 * single file gets one notification, whose text is chosen by a ladder of level checks. When
 * overwriting is allowed, packages that already exist are passed on one by one to
 * AskForForceAddingPackage. ForceAddingPackage force-adds packages, and if any existing package
 * was replaced it opens a new window for the current project and publishes a shutdown request. The
 * helper classes at the end build the node message and its level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FileDialog;
using Selsatia.Sollemex.Universal.Infrastructure;
using GptShutdownRequestEvent = Selsatia.Sollemex.Core.Contracts.GptShutdownRequestEvent;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Licensing;
using Sollemex.LogicModule.Editor.Properties;
using Prism.Events;

namespace Sollemex.LogicModule.Editor.ViewModels.Container
{
    public partial class LogicNodeManagementViewModel
    {
        /// <summary>
        /// The chooser dialog is shared and reconfigured on every import, so its extension, filter
        /// and multiselect settings are reset each time rather than relied on from before.
        /// </summary>
        private readonly IOpenFileDialog chooseFileDialog;
        private readonly INodeLibraryController nodeLibraryController;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INewWindowManager newWindowManager;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// A factory is used so that every multi-file import gets a fresh dialog instance.
        /// </summary>
        private readonly Func<IDialogBase> createDialog;
        private readonly IExpertModeService expertModeService;
        private readonly INodePackageContainerService nodePackageContainerService;
        private readonly INodeLibraryControllerResultHandler nodeLibraryControllerResultHandler;
        private readonly ILicenseServiceResultHandler licenseServiceResultHandler;

        public LogicNodeManagementViewModel(IOpenFileDialog chooseFileDialog, INodeLibraryController nodeLibraryController,
            IAsyncResultNotifier resultNotifier, ICurrentProjectProvider currentProject, INewWindowManager newWindowManager,
            IEventAggregator eventAggregator, Func<IDialogBase> createDialog, IExpertModeService expertModeService,
            INodePackageContainerService nodeNodePackageContainerService,
            INodeLibraryControllerResultHandler nodeLibraryControllerResultHandler,
            ILicenseServiceResultHandler licenseServiceResultHandler)
        {
            this.expertModeService = expertModeService;
            this.nodePackageContainerService = nodeNodePackageContainerService;
            this.nodeLibraryControllerResultHandler = nodeLibraryControllerResultHandler;
            this.licenseServiceResultHandler = licenseServiceResultHandler;
            this.createDialog = createDialog;
            this.eventAggregator = eventAggregator;
            this.newWindowManager = newWindowManager;
            currentProjectProvider = currentProject;
            asyncResultNotifier = resultNotifier;
            this.nodeLibraryController = nodeLibraryController;
            this.chooseFileDialog = chooseFileDialog;
            // The command parameter must be a boxed bool, because it is unboxed directly into
            // canOverwriteSameNode; a null or non-bool parameter throws on the cast.
            AddLogicNodesCommand = new RelayCommand(overrideLogicNodes => AddLogicNodeFileChooser((bool)overrideLogicNodes), false);
        }

        /// <summary>
        /// Bound with a bool parameter that says whether packages that already exist may be
        /// overwritten.
        /// </summary>
        public ICommand AddLogicNodesCommand { get; }
        
        private static string ConcatMessage(params IAsyncResultNotifierMessage[] notifierMessages)
        {
            // Null messages are dropped and the rest are joined with "\n", so "A", null, "B" gives
            // "A\nB". Aggregate has no seed, so if every message is null it throws
            // InvalidOperationException.
            return notifierMessages.Where(message => message != null).Select(notNullResult => notNullResult.ToString()).ToArray().Aggregate((text, part) => text + "\n" + part);
        }

        private void AddLogicNodeFileChooser(bool canOverwriteSameNode)
        {
            // DefaultExt holds a whole filter pattern, which the next line reuses, giving a filter
            // of the resource caption plus " (*.zip)|*.zip".
            chooseFileDialog.DefaultExt = "(*.zip)|*.zip";
            chooseFileDialog.Filter = Resources.LogicNodePackageSdkFiles + " " + chooseFileDialog.DefaultExt;
            chooseFileDialog.Multiselect = true;
            // Only an explicit true result imports anything; a false or null result leaves
            // everything unchanged.
            var result = chooseFileDialog.ShowDialog();
            if (result == true)
            {
                AddLogicNodes(chooseFileDialog.FileNames, canOverwriteSameNode);
            }
        }

        private void AddLogicNodes(string[] logicNodes, bool canOverwriteSameNode)
        {
            var nodePackageContainerResult = nodePackageContainerService.TryAddFiles(logicNodes);
            // Both handler and result are accessed with null checks, so a missing handler yields a
            // null message, which ConcatMessage later drops.
            var nodeLibraryControllerMessage = nodeLibraryControllerResultHandler?.CreateResult(nodePackageContainerResult?.NodeExtractionResult, canOverwriteSameNode);
            var licenseServiceMessage = licenseServiceResultHandler?.CreateResult(nodePackageContainerResult?.AddLicenseResult);

            // Several files get a modal summary, while zero or one file falls through to the
            // single notification path.
            if (logicNodes.Length > 1)
            {
                var dialog = createDialog.Invoke();
                dialog.Title = Resources.BundleImportResultHeader;
                // When no license was involved at all (status NotAvailable and no license
                // content), the license message is left out of the dialog and only the node
                // message is shown.
                if (nodePackageContainerResult.AddLicenseResult.Status == LicenseAddResultEnum.NotAvailable && !nodePackageContainerResult.AddLicenseResult.Content.Any())
                {
                    dialog.Content = ConcatMessage(nodeLibraryControllerMessage);
                }
                else
                {
                    dialog.Content = ConcatMessage(nodeLibraryControllerMessage, licenseServiceMessage);
                }
                dialog.AddCommand(dialog.Close, Resources.UpdateClose, true);
                dialog.Show();
            }
            else
            {
                // A file that produced neither a license nor any node package is reported as
                // invalid instead of going through the message ladder.
                if (FileIsNotValidFile(nodePackageContainerResult))
                {
                    asyncResultNotifier.Notify(Resources.FileIsNotValid, InfoMessageEventLevel.Error);
                }
                else
                {
                    var licenseWithError = nodePackageContainerResult?.AddLicenseResult.Status == LicenseAddResultEnum.Failed;
                    // Exceptions count from any of three sources: a node message at Error level, a
                    // missing container result, or a failed package whose reason is Exception.
                    var packagesWithExceptions = nodeLibraryControllerMessage?.ErrorLevel == InfoMessageEventLevel.Error || nodePackageContainerResult == null || nodePackageContainerResult.NodeExtractionResult.FailedPackages.Any(package => !package.Succeed && package.Reason == ExtractZipFileResultReasonEnum.Exception);
                    // The single-file notification is therefore only ever Error or Information,
                    // even when the chosen text comes from a warning.
                    var level = GetEventLevel(licenseWithError, packagesWithExceptions);
                    var message = GetOnlyRelevantMessages(nodeLibraryControllerMessage, licenseServiceMessage, nodePackageContainerResult);
                    asyncResultNotifier.Notify(message, level);
                }
            }


            // This runs after reporting. When overwriting is allowed, the handler leaves
            // AlreadyExists packages out of the message, and they are handled here instead: each
            // one is offered for forced adding. Null entries are skipped because Equals against a
            // null Reason is false.
            if (canOverwriteSameNode)
            {
                nodePackageContainerResult?.NodeExtractionResult.FailedPackages.
                    Where(package => ExtractZipFileResultReasonEnum.AlreadyExists.Equals(package?.Reason)).
                    ForEach(alreadyExistingPackage => AskForForceAddingPackage(alreadyExistingPackage.Reason, alreadyExistingPackage.NodePackageModel));
            }
        }


        /// <summary>
        /// All six conditions must hold, meaning the license side found nothing and the node side
        /// neither extracted nor rejected anything.
        /// </summary>
        private bool FileIsNotValidFile(INodePackageContainerServiceResult nodePackageContainerResult)
        {
            return
                !nodePackageContainerResult.AddLicenseResult.Content.Any() && 
                !nodePackageContainerResult.AddLicenseResult.Messages.Any() &&
                nodePackageContainerResult.AddLicenseResult.Status == LicenseAddResultEnum.NotAvailable &&
                !nodePackageContainerResult.NodeExtractionResult.AnythingExtracted &&
                !nodePackageContainerResult.NodeExtractionResult.SucceededPackages.Any() &&
                !nodePackageContainerResult.NodeExtractionResult.FailedPackages.Any();
        }

        /// <summary>
        /// Picks the text for a single-file notification. Both messages must be non-null here,
        /// because their ErrorLevel is read without null checks, and the order of the checks
        /// matters because later branches depend on the cases already excluded.
        /// </summary>
        private string GetOnlyRelevantMessages(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage, INodePackageContainerServiceResult result)
        {
            // Example: one package rejected as AlreadyExists with overwriting off gives a node
            // level of Warn; if the license level is Information and it added no license, the user
            // sees only the "already exist" text.
            if (NoNewItems(nodeLibraryControllerMessage, licenseServiceMessage, result))
            {
                return Resources.ItemsAlreadyExist;
            }
            // When both levels are Information, the license text is added only if a license was
            // actually added.
            if (EventLevelIsMessageForBoth(nodeLibraryControllerMessage, licenseServiceMessage))
            {
                if (!result.AddLicenseResult.Content.Any())
                {
                    return ConcatMessage(nodeLibraryControllerMessage);
                }
                return ConcatMessage(nodeLibraryControllerMessage, licenseServiceMessage);
            }
            // With at least one Error, the failing side's text is shown. The other side's text is
            // kept only when it is also an Error, or when neither of the narrower single-side
            // checks below matches.
            if (OneEventLevelIsError(nodeLibraryControllerMessage, licenseServiceMessage))
            {
                if (BothEventLevelAreError(nodeLibraryControllerMessage, licenseServiceMessage))
                {
                    return ConcatMessage(nodeLibraryControllerMessage, licenseServiceMessage);
                }
                if (nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Error && LicenseEventLevelIsWarningOrCountIsZero(licenseServiceMessage, result))
                {
                    return ConcatMessage(nodeLibraryControllerMessage);
                }
                if (LicenseMessageIsErrorAndNodeMessageIsWarning(nodeLibraryControllerMessage, licenseServiceMessage))
                {
                    return ConcatMessage(licenseServiceMessage);
                }
                return ConcatMessage(nodeLibraryControllerMessage, licenseServiceMessage);
            }
            // Because NoNewItems has already been ruled out, reaching this point with license
            // level Information means a license was added. Example: a skipped package (Warn) plus
            // one new license shows only the license text.
            if (EventLevelIsMessageForLicenseAndWarningForNode(nodeLibraryControllerMessage, licenseServiceMessage))
            {
                return ConcatMessage(licenseServiceMessage);
            }
            return ConcatMessage(nodeLibraryControllerMessage, licenseServiceMessage);
        }

        private bool EventLevelIsMessageForLicenseAndWarningForNode(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage)
        {
            return nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Warn && licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Information;
        }

        private bool LicenseMessageIsErrorAndNodeMessageIsWarning(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage)
        {
            return licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Error && nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Warn;
        }

        private bool LicenseEventLevelIsWarningOrCountIsZero(IAsyncResultNotifierMessage licenseServiceMessage, INodePackageContainerServiceResult result)
        {
            // A license message at Information level still counts as negligible when the result
            // holds no license content.
            return licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Warn || (!result.AddLicenseResult.Content.Any() && licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Information);
        }

        private bool BothEventLevelAreError(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage)
        {
            return nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Error && licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Error;
        }

        private bool OneEventLevelIsError(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage)
        {
            return nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Error || licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Error;
        }

        private bool EventLevelIsMessageForBoth(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage)
        {
            return nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Information && licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Information;
        }

        private bool NoNewItems(IAsyncResultNotifierMessage nodeLibraryControllerMessage, IAsyncResultNotifierMessage licenseServiceMessage, INodePackageContainerServiceResult result)
        {
            // A Debug node level means no extraction group matched, so, like Warn, it signals that
            // nothing new was added on the node side.
            return (nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Warn || nodeLibraryControllerMessage.ErrorLevel == InfoMessageEventLevel.Debug) &&
                   (licenseServiceMessage.ErrorLevel == InfoMessageEventLevel.Information && !result.AddLicenseResult.Content.Any());
        }

        private InfoMessageEventLevel GetEventLevel(bool licenseWithError, bool packagesWithExceptions)
        {
            if (licenseWithError || packagesWithExceptions)
            {
                return InfoMessageEventLevel.Error;
            }
            return InfoMessageEventLevel.Information;
        }

        /// <summary>
        /// The obj parameter is not read; only fileInfos drives the forced add.
        /// </summary>
        private void ForceAddingPackage(MessageDialogCommand obj, IEnumerable<INodeContainerItem> fileInfos)
        {
            var succeededAndFailedPackages = nodeLibraryController.ForceAddFiles(fileInfos);
            // A succeeded package with reason AlreadyExists means an existing package was
            // replaced, which triggers a restart sequence in the following steps.
            if (succeededAndFailedPackages.SucceededPackages.Any(p => ExtractZipFileResultReasonEnum.AlreadyExists.Equals(p.Reason)))
            {
                // This local holds the provider itself, not a project, and is queried twice below.
                var currentProject = currentProjectProvider;
                // With no open project the name is null and is passed on as null.
                var projectName = currentProject.GetCurrentOpenedProject()?.EntityName;

                // Turns on forced updating of logic nodes that have the same version, before the
                // new window is opened.
                expertModeService.ForceUpdateLogicNodesWithSameVersion(true);

                newWindowManager?.OpenNewWindow(null, currentProject.GetCurrentProjectId(), projectName);

                // The shutdown request is queued at SystemIdle priority, so it is published only
                // after the dispatcher has handled higher-priority pending work, including the
                // new-window request above.
                Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => eventAggregator?.GetEvent<GptShutdownRequestEvent>()?.Publish(new ShutdownEventArgs()), DispatcherPriority.SystemIdle);
            }
            foreach (var failedPackage in succeededAndFailedPackages.FailedPackages)
            {
                // Exception failures never raise the generic notification. Only an
                // UnauthorizedAccessException shows its own dialog; other exceptions produce
                // nothing here.
                if (failedPackage.Reason == ExtractZipFileResultReasonEnum.Exception)
                {
                    if (failedPackage.Exception is UnauthorizedAccessException)
                    {
                        ShowDialogForUnauthorizedAccessException((UnauthorizedAccessException)failedPackage.Exception);
                    }
                    continue;
                }
                // One notification is raised for each non-exception failure, so three such
                // packages produce three identical error notifications.
                asyncResultNotifier.Notify(Resources.FailureLoadingPackageNodes + " " + Resources.CheckLogfile, InfoMessageEventLevel.Error);
            }
        }
    }

    /// <summary>
    /// Holds a reference to the builder and renders it only in ToString, so any text appended to
    /// the builder later still shows up.
    /// </summary>
    internal class Result : IAsyncResultNotifierMessage
    {
        private readonly StringBuilder message;

        public Result(StringBuilder message)
        {
            this.message = message;
        }

        public InfoMessageEventLevel ErrorLevel { get; set; }

        public override string ToString()
        {
            return message.ToString();
        }
    }

    /// <summary>
    /// Puts a line break before each appended message except the first one in an empty builder, so
    /// the parts end up one per line.
    /// </summary>
    internal class StringBuilderHelper
    {
        public static void Append(StringBuilder builder, string message)
        {
            if (builder.Length >= 1)
            {
                builder.AppendLine();
            }
            builder.Append(message);
        }
    }

    internal class NodeLibraryControllerResultHandler : INodeLibraryControllerResultHandler
    {
        /// <summary>
        /// Builds one message from the extraction result. Failure groups are appended in a fixed
        /// order, followed by the successful packages, and the level is derived from the groups
        /// that matched.
        /// </summary>
        public IAsyncResultNotifierMessage CreateResult(INodeLibraryControllerExtractZipFilesResult nodeLibraryControllerExtractZipFilesResult, bool canOverwriteSameNode)
        {
            var messageBuilder = new StringBuilder();
            // Debug is the starting level and stays unchanged if no group matches, for example
            // when the result is empty; NoNewItems treats that case as nothing new.
            var errorLevel = InfoMessageEventLevel.Debug;

            void AppendToMessage(IExtractZipFileResult<INodeContainerItem>[] packages, ExtractZipFileResultReasonEnum reason, string message, StringBuilder stringBuilder)
            {
                // Only entries whose Reason equals the group's reason are listed, and null entries
                // are skipped.
                var failedPackages = packages.Where(failed => reason.Equals(failed?.Reason)).ToArray();
                if (failedPackages.Any())
                {
                    // Each matching group overwrites the level, except that an Error level is kept
                    // once set. The calls below run in the order Exception, Skipped,
                    // AlreadyExists, NothingSerious. If one package failed with an exception and
                    // another succeeded, the result is therefore Error.
                    if (errorLevel != InfoMessageEventLevel.Error)
                    {
                        errorLevel = ReasonToMessageLevel(reason);
                    }
                    if (stringBuilder.Length > 0)
                    {
                        // Together with the line break StringBuilderHelper adds before the header,
                        // this leaves a blank line between groups.
                        stringBuilder.AppendLine();
                    }
                    StringBuilderHelper.Append(stringBuilder, message ?? "");
                    // Every matching package is listed after the group header, each on its own
                    // line, through its ToString.
                    failedPackages.ForEach(existingNode => StringBuilderHelper.Append(stringBuilder, existingNode.ToString()));
                }
            }
            AppendToMessage(nodeLibraryControllerExtractZipFilesResult.FailedPackages.ToArray(), ExtractZipFileResultReasonEnum.Exception, Resources.FailureLoadingPackageNodes, messageBuilder);
            AppendToMessage(nodeLibraryControllerExtractZipFilesResult.FailedPackages.ToArray(), ExtractZipFileResultReasonEnum.Skipped, Resources.SkippedPackageNodes, messageBuilder);
            // With overwriting allowed, AlreadyExists packages are kept out of the message,
            // because AddLogicNodes asks about each of them separately.
            if (!canOverwriteSameNode)
            {
                AppendToMessage(nodeLibraryControllerExtractZipFilesResult.FailedPackages.ToArray(), ExtractZipFileResultReasonEnum.AlreadyExists, Resources.PreventSamePackageNodes, messageBuilder);
            }
            // This runs last and can overwrite a Warn: one skipped package plus one that succeeded
            // with NothingSerious ends at Information. Succeeded packages with other reasons are
            // not listed.
            AppendToMessage(nodeLibraryControllerExtractZipFilesResult.SucceededPackages.ToArray(), ExtractZipFileResultReasonEnum.NothingSerious, Resources.AddingPackageNodesSucceeded, messageBuilder);

            return new Result(messageBuilder) { ErrorLevel = errorLevel };

            // A local function declared after the return statement, which C# allows; it maps each
            // extraction reason to a message level.
            InfoMessageEventLevel ReasonToMessageLevel(ExtractZipFileResultReasonEnum reason)
            {
                switch (reason)
                {
                    case ExtractZipFileResultReasonEnum.NothingSerious:
                        return InfoMessageEventLevel.Information;
                    case ExtractZipFileResultReasonEnum.Skipped:
                    case ExtractZipFileResultReasonEnum.AlreadyExists:
                        return InfoMessageEventLevel.Warn;
                    case ExtractZipFileResultReasonEnum.Exception:
                        return InfoMessageEventLevel.Error;
                    default:
                        // Any reason not named above maps to Debug.
                        return InfoMessageEventLevel.Debug;
                }
            }
        }
    }
}
