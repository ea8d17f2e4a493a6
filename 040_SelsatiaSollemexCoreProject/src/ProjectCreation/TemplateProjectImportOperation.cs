/*
 * Runs a template-file project import behind a progress dialog and then reports the outcome. The
 * project creation service does the conversion while the dialog shows a processing view model
 * built for the template context. A failed or partial result opens a report dialog with the
 * result. Success shows an info notification instead, and any other result value produces neither.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
#region Using directives

using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Project.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

#endregion

public class TemplateProjectImportOperation : ITemplateProjectImportOperation
{
    #region Fields and properties

    private readonly IProjectCreationService projectCreationService;
    private readonly IDialogService dialogService;
    /// <summary>
    /// Stored as the broader IProcessingViewModel factory. The constructor's
    /// IFileImportProcessingViewModel factory fits this field through Func's covariant return type.
    /// </summary>
    private readonly Func<FileImportContext, IProcessingViewModel> processingViewModelCreator;
    private readonly IAsyncResultNotifier asyncResultNotifier;
    /// <summary>
    /// Builds the report view model from the import context and the creation result.
    /// </summary>
    private readonly Func<FileImportContext, IProjectCreationResult, IFileImportResultViewModel> fileImportResultViewModel;

    #endregion

    #region Constructors and destructor

    public TemplateProjectImportOperation(
        IProjectCreationService projectCreationService,
        IAsyncResultNotifier asyncResultNotifier,
        IDialogService dialogService, 
        Func<FileImportContext, IFileImportProcessingViewModel> processingViewModelCreator, 
        Func<FileImportContext, IProjectCreationResult, IFileImportResultViewModel> fileImportResultViewModel)
    {
        this.projectCreationService = projectCreationService;
        this.asyncResultNotifier = asyncResultNotifier;
        this.dialogService = dialogService;
        this.processingViewModelCreator = processingViewModelCreator;
        this.fileImportResultViewModel = fileImportResultViewModel;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Both dialog calls are awaited, so the returned task completes only after the report dialog
    /// is closed.
    /// </summary>
    public async Task Execute(string fileName)
    {
        // The processing view model is created on every call. The creation work is passed as a
        // lambda so that the dialog service starts it while the progress dialog is open.
        var result = await this.dialogService.ShowProcessDialogAsync(
            this.processingViewModelCreator.Invoke(FileImportContext.Template),
            () => this.projectCreationService.CreateProjectFromTemplate(fileName));
        // Failed and PartialSuccess both open the report dialog so the user can read the details.
        if (result.Result == ConversionResultEnum.Failed || result.Result == ConversionResultEnum.PartialSuccess)
        {
            await this.dialogService.ShowDialogAsync(
                this.fileImportResultViewModel.Invoke(FileImportContext.Template, result));
        }
        else if (result.Result == ConversionResultEnum.Success)
        {
            // Success only raises a notification and opens no dialog, so nothing waits for the
            // user.
            this.asyncResultNotifier.Notify(
                ProjectCreationReportResource.TemplateFileImportSuccessNotifierText,
                InfoMessageEventLevel.Info);
        }
    }

    #endregion
}
}
