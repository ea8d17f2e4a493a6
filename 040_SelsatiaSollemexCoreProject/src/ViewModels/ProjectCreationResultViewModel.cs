/*
 * Backs the dialog that shows a project creation result: informational texts and failed entries,
 * with one command to save the failed entries as a bus scan report and one to close the dialog.
 * Both lists are filtered by detail type from the result's Errors and Warnings in the constructor.
 * The save path is picked through the dialog service before the serializer writes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Project.Serializer;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class ProjectCreationResultViewModel : DialogViewModelBase<string>, IProjectCreationResultViewModel
    {
        private readonly string packageId;
        private readonly Func<IComponentMismatch, string, IUnknownEntryViewModel> entryViewModelCreator;
        private readonly IDialogService dialogService;
        /// <summary>
        /// Captures the serializer, so saving needs only the chosen path.
        /// </summary>
        private readonly Func<string, Task> saveFile;

        public ProjectCreationResultViewModel(IResultDetails resultDetails,
                                              string packageId,
                                              Func<IComponentMismatch, string, IUnknownEntryViewModel> entryViewModelCreator,
                                              IBusScanReportSerializer busScanReportSerializer,
                                              IDialogService dialogService)
        {
            this.packageId = packageId;
            this.entryViewModelCreator = entryViewModelCreator;
            this.dialogService = dialogService;

            ViewName = "ProjectCreationResultDialog";
            SaveToFile = new RelayCommand(async param => await ExecuteSaveToFile(), CanExecuteSaveToFile);
            CloseDialog = new RelayCommand(ExecuteCloseDialog, CanExecuteCloseDialog);
            InformationEntries = ConvertInformationEntriesResult(resultDetails);
            // Both sequences are deferred LINQ queries, so the filters and the entry view model
            // factory run again each time a sequence is enumerated.
            FailedEntries = ConvertFailedEntriesResult(resultDetails);
            // OfType keeps only entries that also implement IBusScanReportEntry and drops the null
            // elements that ConvertFailedEntriesResult yields for null content.
            saveFile = filePath => busScanReportSerializer.Serialize(filePath, FailedEntries.OfType<IBusScanReportEntry>());
        }

        public IEnumerable<IUnknownEntryViewModel> FailedEntries { get; }

        public IEnumerable<string> InformationEntries { get; }

        public ICommand SaveToFile { get; }

        public ICommand CloseDialog { get; }

        private bool CanExecuteSaveToFile(object obj)
        {
            // A null parameter enables the command; any other parameter must be a bool, or the
            // cast throws.
            return obj == null || (bool) obj;
        }

        private async Task ExecuteSaveToFile()
        {
            // hh is the 12-hour clock, so a time of 14:05:09 gives 02-05-09 in the file name.
            var currentDateTime = DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss");

            var pathTask = dialogService.ShowSaveFileDialogAsync("BusScanReport_" + currentDateTime + ".txt",
                                                          "*.txt",
                                                          "Text file (*.txt)|*.txt",
                                                          Resources.Resources.BusScanReportSave,
                                                           Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal)));

            // The dialog task is inspected rather than awaited. A canceled or faulted task, or a
            // blank path, ends the command without writing a file.
            if (!pathTask.IsCanceled && !pathTask.IsFaulted && !string.IsNullOrWhiteSpace(pathTask.Result))
                await saveFile(pathTask.Result);
        }

        private void ExecuteCloseDialog(object obj)
        {
            // A null parameter closes the dialog with an empty string; any other parameter must be
            // a string.
            Close(obj == null ? string.Empty : (string) obj);
        }

        private bool CanExecuteCloseDialog(object obj)
        {
            return obj == null || (bool) obj;
        }

        private IEnumerable<IUnknownEntryViewModel> ConvertFailedEntriesResult(IResultDetails resultDetails)
        {
            // Errors come before warnings, and only details of type Failure are taken. A detail
            // whose IComponentMismatch content is null becomes a null element rather than being
            // dropped.
            return GetResultErrors(resultDetails, ResultDetailTypeEnum.Failure)
                .Concat(GetResultWarnings(resultDetails, ResultDetailTypeEnum.Failure))
                .Select(detail =>
                {
                    var content = detail.Content<IComponentMismatch>();

                    return content == null ? null : entryViewModelCreator(content, packageId);
                });
        }

        private IEnumerable<string> ConvertInformationEntriesResult(IResultDetails resultDetails)
        {
            // Applies the same selection to Information details. Empty or null texts become null
            // elements that stay in the sequence.
            return GetResultErrors(resultDetails, ResultDetailTypeEnum.Information)
                .Concat(GetResultWarnings(resultDetails, ResultDetailTypeEnum.Information))
                .Select(detail =>
                {
                    var result = detail.Content<string>();

                    return string.IsNullOrEmpty(result) ? null : result;
                });
        }

        private IEnumerable<IResultDetail> GetResultErrors(IResultDetails resultDetails, ResultDetailTypeEnum resultType)
        {
            return resultDetails.Errors.Where(entry => UserMustSeeThisEntry(entry, resultType));
        }

        private IEnumerable<IResultDetail> GetResultWarnings(IResultDetails resultDetails, ResultDetailTypeEnum resultType)
        {
            return resultDetails.Warnings.Where(entry => UserMustSeeThisEntry(entry, resultType));
        }

        private bool UserMustSeeThisEntry(IResultDetail detail, ResultDetailTypeEnum resultType)
        {
            // Uses the enum's Equals, which requires an exact match on the detail type.
            return detail.Type.Equals(resultType);
        }
    }
}
