/*
 * Presents the outcome of a terminal project import as a dialog. The constructor turns the
 * creation result's errors and warnings into icon-tagged entries, picks the header text and icon
 * from the overall result, and wires two commands. SaveToFile asks the dialog service for a .txt
 * path in the user's Documents folder and passes it to the report serializer through a stored
 * delegate. CloseDialog ends the dialog with a string result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project.Serializer;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class TerminalProjectImportResultViewModel : DialogViewModelBase<string>, ITerminalProjectImportResultViewModel
    {
        public TerminalProjectImportResultViewModel(IProjectCreationResult projectCreationResult,
                                                    IDialogService dialogService,
                                                    IProjectCreationReportSerializer projectCreationReportSerializer)
        {
            this.projectCreationResult = projectCreationResult;
            this.dialogService = dialogService;
            ViewName = "TerminalProjectImportResultDialog";
            
            SaveToFile = new RelayCommand(async _ => await ExecuteSaveToFile(), CanExecuteSaveToFile);
            CloseDialog = new RelayCommand(ExecuteCloseDialog, CanExecuteCloseDialog);
            ResultEntries = GetResultEntries();
            SetHeaderProperties();
            saveFile = file => projectCreationReportSerializer.Serialize(file, this.projectCreationResult);
        }

        public string HeaderText { get; set; }
        
        public string HeaderIconStyle { get; set; }
        
        public ICommand SaveToFile { get; }
        
        public ICommand CloseDialog { get; }
        
        public IEnumerable<ITerminalImportResultEntryViewModel> ResultEntries { get; }

        private void SetHeaderProperties()
        {
            // Failed gives the error header and icon and PartialSuccess the warning ones; any
            // other value falls through to the undefined text with the error icon.
            var result = projectCreationResult.Result;
            if (result == ConversionResultEnum.Failed)
            {
                HeaderText = TerminalProjectConverterResource.TerminalProjectImportResultIntroErrors;
                HeaderIconStyle = errorIconStyleName;
                return;
            }

            if (result == ConversionResultEnum.PartialSuccess)
            {
                HeaderText = TerminalProjectConverterResource.TerminalProjectImportResultIntroWarnings;
                HeaderIconStyle = warningIconStyleName;
                return;
            }

            HeaderText = TerminalProjectConverterResource.TerminalProjectImportResultIntroUndefined;
            HeaderIconStyle = errorIconStyleName;
        }

        private IEnumerable<ITerminalImportResultEntryViewModel> GetResultEntries()
        {
            // Errors come first, then warnings; ToList creates each entry once here, so
            // enumerating the concatenated sequence later does not build new entries.
            var errors = projectCreationResult.ResultDetails.Errors
                                              .Select(error => CreateEntry(error, errorIconStyleName))
                                              .ToList();

            var warnings = projectCreationResult.ResultDetails.Warnings
                                                .Select(warning => CreateEntry(warning, warningIconStyleName))
                                                .ToList();

            return errors.Concat(warnings);
        }

        private ITerminalImportResultEntryViewModel CreateEntry(IResultDetail detail, string iconResource)
        {
            // Only Text-typed details supply a message; any other type yields an entry with null
            // text that still carries the icon.
            string text = null;
            if (detail.Type.Equals(ResultDetailTypeEnum.Text))
            {
                text = detail.Content<string>();
            }

            return new TerminalImportResultEntryViewModel(text, iconResource);
        }

        private void ExecuteCloseDialog(object obj)
        {
            // A null parameter closes the dialog with an empty string; any other value must be a
            // string or the cast throws.
            Close(obj == null ? string.Empty : (string) obj);
        }

        private bool CanExecuteCloseDialog(object obj)
        {
            // Enabled for a null parameter or a boolean true; a non-null parameter that is not a
            // bool throws InvalidCastException.
            return obj == null || (bool) obj;
        }

        private async Task ExecuteSaveToFile()
        {
            // The current local time, formatted for use in a file name, is appended to the
            // suggested report name.
            var dateTime = DateTime.Now.ToString("yyyy-MM-dd_hh-mm-ss");
            var saveDialogTask = dialogService.ShowSaveFileDialogAsync(
                $"{ProjectCreationReportResource.ReportFileName}_{dateTime}.txt",
                "*.txt", 
                "Text file (*.txt)|*.txt",
                ProjectCreationReportResource.ReportSaveFile,
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)));

            // The task is inspected without being awaited, so saving happens only if it has
            // already completed, was neither canceled nor faulted, and returned a non-blank path;
            // otherwise the command does nothing.
            if (!saveDialogTask.IsCompleted
                || saveDialogTask.IsCanceled
                || saveDialogTask.IsFaulted
                || string.IsNullOrWhiteSpace(saveDialogTask.Result))
            {
                return;
            }

            // The delegate built in the constructor serializes the stored creation result to the
            // chosen path.
            await saveFile(saveDialogTask.Result);
            
        }

        private bool CanExecuteSaveToFile(object obj)
        {
            // Same enabling rule as closing: a null parameter or a boolean true.
            return obj == null || (bool) obj;
        }

        private readonly IProjectCreationResult projectCreationResult;
        private readonly IDialogService dialogService;
        private readonly Func<string, Task> saveFile;
        private readonly string errorIconStyleName = "SelsatiaDialogIconErrorStyle";
        private readonly string warningIconStyleName = "SelsatiaDialogIconWarningStyle";
    }
}
