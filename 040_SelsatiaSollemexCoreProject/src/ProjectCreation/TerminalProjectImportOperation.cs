/*
 * Runs a project import from a terminal file behind a progress dialog and then reports the outcome
 * to the user. It mirrors the template import but uses the terminal context,
 * CreateProjectFromTerminal and the terminal converter's success text. A failed or partial result
 * opens a report dialog built from the creation result. Success raises an info notification, and
 * any other result value shows nothing further.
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
using Selsatia.Sollemex.Universal.Logging;
using log4net;

#endregion

public class TerminalProjectImportOperation : ITerminalProjectImportOperation
{
    #region Constants and static fields
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TerminalProjectImportOperation));
    #endregion

    #region Fields and properties

    private readonly IProjectCreationService projectCreationService;
    private readonly IDialogService dialogService;
    /// <summary>
    /// Declared as the broader processing view model factory. The constructor's more specific
    /// factory fits here because Func's return type is covariant.
    /// </summary>
    private readonly Func<FileImportContext, IProcessingViewModel> processingViewModelCreator;
    private readonly IAsyncResultNotifier asyncResultNotifier;
    /// <summary>
    /// Turns the context and creation result into the view model for the report dialog.
    /// </summary>
    private readonly Func<FileImportContext, IProjectCreationResult, IFileImportResultViewModel> fileImportResultViewModel;

    #endregion

    #region Constructors and destructor

    public TerminalProjectImportOperation(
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

    public async Task Execute(string fileName)
    {
         // The conversion runs inside the process dialog, and its creation result is awaited
         // before any report or notification appears.
         var result = await this.dialogService.ShowProcessDialogAsync(
            this.processingViewModelCreator.Invoke(FileImportContext.Terminal),
            () => this.projectCreationService.CreateProjectFromTerminal(fileName));
        // Both failure and partial success go to the report dialog. Awaiting it keeps Execute
        // pending until the dialog is closed.
        if (result.Result == ConversionResultEnum.Failed || result.Result == ConversionResultEnum.PartialSuccess)
        {
            await this.dialogService.ShowDialogAsync(
                this.fileImportResultViewModel.Invoke(FileImportContext.Terminal, result));
        }
        else if (result.Result == ConversionResultEnum.Success)
        {
            // The success message comes from the terminal converter resources, not from the
            // project creation report text used by the template import.
            this.asyncResultNotifier.Notify(TerminalProjectConverterResource.TerminalImportResultSuccess, InfoMessageEventLevel.Info);
        }
    }

    #endregion
}
}
