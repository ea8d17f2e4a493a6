/*
 * Builds the dialog that reports how a file import ended. The constructor turns the creation
 * result into a dialog header, an intro text with an icon, and a list of error and warning
 * entries. It also sets up a close command and an asynchronous save command. Texts come from the
 * result itself when it carries them; otherwise the import context picks terminal or template
 * resources. Saving asks the dialog service for a .txt path and passes it to a delegate that
 * serializes the same result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ProjectConverter;
using Selsatia.Sollemex.Core.Project.Serializer;

using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    /// <summary>
    /// One row of the result list: the text to show and the name of the icon style drawn beside it.
    /// </summary>
    public class FileImportResultEntryViewModel : IFileImportResultEntryViewModel
    {
        public FileImportResultEntryViewModel(string text, string iconStyleName)
        {
            Text = text;
            IconStyleName = iconStyleName;
        }

        public string Text { get; }

        public string IconStyleName { get; }
    }

    public class FileImportResultViewModel : DialogViewModelBase<string>, IFileImportResultViewModel
    {
        public FileImportResultViewModel(
            FileImportContext importContext, 
            IProjectCreationResult projectCreationResult,
            IDialogService dialogService,
            IProjectCreationReportSerializer projectCreationReportSerializer)
        {
            this.importContext = importContext;
            this.projectCreationResult = projectCreationResult;
            this.dialogService = dialogService;

            ViewName = "FileImportResultDialog";

            // The async lambda runs as a fire-and-forget handler, so the command returns before
            // the report file is written.
            this.SaveToFile = new RelayCommand(async (param) => await this.ExecuteSaveToFile(), this.CanExecuteSaveToFile);

            this.CloseDialog = new RelayCommand(this.ExecuteCloseDialog, this.CanExecuteCloseDialog);

            // Needs projectCreationResult assigned above. The icon style names are field
            // initializers, so they are already set when this runs.
            this.ResultEntries = this.GetResultEntries();

            this.SetHeaderProperties();

            // The serializer is reached only through this delegate, which always writes the result
            // passed to this constructor.
            this.saveFile = (filePath) => projectCreationReportSerializer.Serialize(filePath, this.projectCreationResult);
        }

        public string DialogHeaderText { get; set; }

        public string HeaderText { get; set; }

        public string HeaderIconStyle { get; set; }

        public ICommand SaveToFile { get; }

        public ICommand CloseDialog { get; }



        public IEnumerable<IFileImportResultEntryViewModel> ResultEntries { get; }



        private void SetHeaderProperties()
        {
            DialogHeaderText = GetCorrectText(
                terminalText: TerminalProjectConverterResource.TerminalProjectImportResultDialogHeader,
                templateText: ProjectCreationReportResource.TemplateFileImportResultDialogHeader,
            specificText: projectCreationResult.Header);

            // Failed gets the error intro and error icon, and PartialSuccess gets the warning
            // intro and warning icon. Any other value falls to the undefined intro with the error
            // icon.
            switch (this.projectCreationResult.Result)
            {
                case ConversionResultEnum.Failed:
                    HeaderText = GetCorrectText(
                        terminalText: TerminalProjectConverterResource.TerminalProjectImportResultIntroErrors,
                        templateText: ProjectCreationReportResource.TemplateFileImportResultIntroErrors,
                        specificText: this.projectCreationResult.Message);
                    HeaderIconStyle = errorIconStyleName;
                    break;

                case ConversionResultEnum.PartialSuccess:
                    HeaderText = GetCorrectText(
                        terminalText: TerminalProjectConverterResource.TerminalProjectImportResultIntroWarnings,
                        templateText: ProjectCreationReportResource.TemplateFileImportResultIntroWarnings,
                        specificText: this.projectCreationResult.Message);
                    HeaderIconStyle = warningIconStyleName;
                    break;

                default:
                    HeaderText = GetCorrectText(
                        terminalText: TerminalProjectConverterResource.TerminalProjectImportResultIntroUndefined,
                        templateText: ProjectCreationReportResource.TemplateFileImportResultIntroUndefined,
                        specificText: this.projectCreationResult.Message);
                    HeaderIconStyle = errorIconStyleName;
                    break;
            }
        }

        /// <summary>
        /// A non-null specificText is returned in every context. Only when it is null does the
        /// context decide: Terminal gives terminalText and anything else gives templateText. For
        /// example, a Message of "x" yields "x" even for a template import.
        /// </summary>
        private string GetCorrectText(string terminalText, string templateText, string specificText = null)
        {
            string text = specificText;

            if (specificText == null)
            {
                switch (this.importContext)
                {
                    case FileImportContext.Terminal:
                        text = terminalText;
                        break;

                    default:
                        return templateText;
                }
            }

            return text;
        }



        private IEnumerable<IFileImportResultEntryViewModel> GetResultEntries()
        {
            // When ResultDetails is null, the null-conditional makes both lists null. Otherwise
            // both lists are built, so on reaching the check below they are either both null or
            // both set.
            var errors = this.projectCreationResult.ResultDetails?.Errors
                .Select((error) => this.CreateEntry(error, this.errorIconStyleName)).ToList();

            var warnings = this.projectCreationResult.ResultDetails?.Warnings
                .Select((warning) => this.CreateEntry(warning, this.warningIconStyleName)).ToList();

            if (errors == null || warnings == null)
            {
                // Reached only with both lists null, so the result comes from
                // GetDefaultEntryOnError and may itself be null.
                return errors ?? warnings ?? this.GetDefaultEntryOnError(this.projectCreationResult);
            }
            else
            {
                // Errors are listed before warnings.
                return errors?.Concat(warnings);
            }
        }

        /// <summary>
        /// Only a Failed result gets a single error entry, built from its Message or from "Unknown
        /// error" when Message is null. Any other result returns null, which leaves ResultEntries
        /// null.
        /// </summary>
        private IEnumerable<IFileImportResultEntryViewModel> GetDefaultEntryOnError(IProjectCreationResult creationResult)
        {
            if (creationResult.Result == ConversionResultEnum.Failed)
            {
                return new IFileImportResultEntryViewModel[] {
                    this.CreateEntry(
                        new ResultDetail((object)(creationResult.Message ?? "Unknown error")),
                        this.errorIconStyleName)
                };
            }

            return null;
        }

        /// <summary>
        /// Only File and Time details supply text, read as a string through Content. Any other type
        /// gives an entry with null text that still carries the icon.
        /// </summary>
        private IFileImportResultEntryViewModel CreateEntry(IResultDetail detail, string iconResource)
        {
            string detailText = null;

            if (detail.Type.Equals(ResultDetailTypeEnum.File)
                || detail.Type.Equals(ResultDetailTypeEnum.Time))
            {
                detailText = detail.Content<string>();
            }

            return new FileImportResultEntryViewModel(detailText, iconResource);
        }



        private void ExecuteCloseDialog(object obj)
        {
            // A non-null parameter must be a string and becomes the dialog result; null closes the
            // dialog with an empty string.
            this.Close(obj != null ? (string)obj : string.Empty);
        }

        private bool CanExecuteCloseDialog(object obj)
        {
            // A null parameter enables the command; otherwise the parameter is read as a bool.
            return obj == null || (bool)obj;
        }



        private async Task ExecuteSaveToFile()
        {
            // Gives year-month-day_hour-minute-second for the suggested report file name, with hh
            // on the 12-hour clock.
            string nowTimestamp = DateTime.Now
                    .ToString("yyyy-MM-dd_hh-mm-ss");

            // Suggests ReportFileName_timestamp.txt, filters to text files and opens in the user's
            // Personal folder.
            var saveFilePathTask = this.dialogService.ShowSaveFileDialogAsync(
                    ProjectCreationReportResource.ReportFileName + "_" + nowTimestamp + ".txt",
                    "*.txt", "Text file (*.txt)|*.txt",
                    ProjectCreationReportResource.ReportSaveFile,
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal)));

            // The dialog task is not awaited. Saving runs only if, when checked, it is neither
            // canceled nor faulted and returns a non-blank path; reading Result waits for the task
            // if it is still running.
            if (!saveFilePathTask.IsCanceled
                && !saveFilePathTask.IsFaulted
                && !string.IsNullOrWhiteSpace(saveFilePathTask.Result))
            {
                await this.saveFile(saveFilePathTask.Result);
            }
        }

        private bool CanExecuteSaveToFile(object obj)
        {
            // Same rule as CanExecuteCloseDialog: null or true enables saving.
            return obj == null || (bool)obj;
        }



        private readonly FileImportContext importContext;

        private readonly IProjectCreationResult projectCreationResult;

        private readonly IDialogService dialogService;

        /// <summary>
        /// Takes the chosen path and returns the serializer's task, which ExecuteSaveToFile awaits.
        /// </summary>
        private readonly Func<string, Task> saveFile;

        /// <summary>
        /// Used both for the header icon and for each entry's icon.
        /// </summary>
        private readonly string errorIconStyleName = "SelsatiaDialogIconErrorStyle";

        private readonly string warningIconStyleName = "SelsatiaDialogIconWarningStyle";

    }
}
