/*
 * Lets the user choose a target file and exports a project to it, either keeping or stripping
 * passwords, then runs every registered integrity service over the result. Execute starts an
 * export that keeps passwords and stores its task so this object can be awaited through
 * GetAwaiter, while the public ExecuteAndRemovePasswordsAsync returns a password-stripping export
 * task directly. Both routes share one private method: it checks authorization through a project
 * opener, shows the save dialog, keeps the application disabled during export and validation, and
 * reports abort, warning or exception to a result notifier, which is always told to notify at the
 * end.
 */
namespace Selsatia.Sollemex.Core.Project.Export
{
   using System;
   using System.Collections.Generic;
   using System.Runtime.CompilerServices;
   using System.Threading.Tasks;
   using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
   using Selsatia.Sollemex.Core.Contracts.Projects;
   using Selsatia.Sollemex.Core.Contracts.Projects.Export;
   using Selsatia.Sollemex.Core.ProjectMetadata;
   using Selsatia.Sollemex.Resources;
   using Selsatia.Sollemex.Universal;
   using Selsatia.Sollemex.Universal.Helper;

   /// <summary>
   /// obvobex export view model.
   /// </summary>
   internal class ProjectExportViewModel : IProjectExportViewModel
   {
      /// <summary>
      /// Projekt export service.
      /// </summary>
      private readonly IProjectExportService projectExport;

      /// <summary>
      /// Project integrity services.
      /// </summary>
      private readonly IEnumerable<IProjectIntegrityService> projectIntegrityServices;

      /// <summary>
      /// File service.
      /// </summary>
      private readonly IFileService fileService;

      /// <summary>
      /// Result notifier function.
      /// </summary>
      private readonly Func<IProjectExportViewModelResultNotifier> createResultNotifier;

      /// <summary>
      /// Project opener function.
      /// </summary>
      private readonly Func<IProjectModel, IProjectOpener> createProjectOpener;

      /// <summary>
      /// Application disabler function.
      /// </summary>
      private readonly Func<IApplicationDisabler> createApplicationDisabler;

      /// <summary>
      /// Save file dialog function.
      /// </summary>
      private readonly Func<Selsatia.Sollemex.Universal.FileDialog.ISaveFileDialog> createSaveFileDialog;

      /// <summary>
      /// Awaiter.
      /// </summary>
      private Task awaiter;

      /// <summary>
      /// Initializes a new instance of the <see cref="ProjectExportViewModel"/> class.
      /// </summary>
      /// <param name="projectExport">The project export service.</param>
      /// <param name="projectIntegrityServices">Project integrity services.</param>
      /// <param name="fileService">the file service</param>
      /// <param name="createResultNotifier">The result notifier function.</param>
      /// <param name="createProjectOpener">The project opener function.</param>
      /// <param name="createApplicationDisabler">The application disabler function.</param>
      /// <param name="createSaveFileDialog">The save file dialog function.</param>
      public ProjectExportViewModel(IProjectExportService projectExport, IEnumerable<IProjectIntegrityService> projectIntegrityServices, IFileService fileService, Func<IProjectExportViewModelResultNotifier> createResultNotifier, Func<IProjectModel, IProjectOpener> createProjectOpener, Func<IApplicationDisabler> createApplicationDisabler, Func<Selsatia.Sollemex.Universal.FileDialog.ISaveFileDialog> createSaveFileDialog)
      {
         this.createApplicationDisabler = createApplicationDisabler;
         this.createProjectOpener = createProjectOpener;
         this.createResultNotifier = createResultNotifier;
         this.projectExport = projectExport;
         this.createSaveFileDialog = createSaveFileDialog;
         this.projectIntegrityServices = projectIntegrityServices;
         this.fileService = fileService;
      }

      /// <inheritdoc />
      public TaskAwaiter GetAwaiter()
      {
         // Awaits the task stored by the most recent Execute call, so a second Execute replaces
         // what later awaits observe.
         return this.awaiter.GetAwaiter();
      }

      /// <inheritdoc />
      public Task ExecuteAndRemovePasswordsAsync(IProjectModel project)
      {
         return this.ExecuteAndRemovePasswordsAsync(project, true);
      }

      /// <inheritdoc />
      public void Execute(IProjectModel project)
      {
         // The task is kept rather than returned so callers can await this view model itself.
         this.awaiter = this.ExecuteAndRemovePasswordsAsync(project, false);
      }

      /// <summary>
      /// Executes the specified project.
      /// </summary>
      /// <param name="project">The project.</param>
      /// <param name="removePasswords">remove passwords or not</param>
      /// <returns>Awaitable task.</returns>
      private async Task ExecuteAndRemovePasswordsAsync(IProjectModel project, bool removePasswords)
      {
         using (IProjectOpener opener = this.createProjectOpener.Invoke(project))
         {
            // The factory and the notifier it returns may both be null; every later notifier call
            // uses a null check, so reporting is then simply skipped.
            IProjectExportViewModelResultNotifier resultNotifier = this.createResultNotifier?.Invoke();
            try
            {
               // An unauthorized opener is reported as a user abort, the same as a cancelled
               // dialog.
               if (opener.Authorized)
               {
                  var dialog = this.createSaveFileDialog.Invoke();
                  dialog.DefaultExt = ".obvobex";
                  // The filter reuses the DefaultExt value, so it must be set after the line
                  // above.
                  dialog.Filter = Resources.ObvobexProjects + "|*." + dialog.DefaultExt;
                  var fileName = this.fileService.ValidateFileName(project?.EntityName);
                  string infoText = removePasswords ? Resources.ExportProjectNoPasswordSuffix : Resources.ExportProjectWithPasswordSuffix;
                  // For a project named "Plant", the suggested file name is "Plant - " followed by
                  // the resource text for the chosen password mode.
                  dialog.FileName = fileName + " - " + infoText;

                  var showDialog = dialog.ShowDialog();
                  // A nullable dialog result counts as cancel unless it is exactly true, so both
                  // false and null fall through to RegisterUserAbort.
                  if (showDialog is true)
                  {
                     // The disabler is disposed when this block exits, including on the early
                     // return or an exception, which re-enables the application.
                     using (this.createApplicationDisabler.Invoke())
                     {
                        MouseCursor.Create(null);

                        if (removePasswords)
                        {
                           // With ConfigureAwait(false), the integrity checks, notifier calls and
                           // disposals after this await may run off the calling context.
                           await this.projectExport.ExportWithoutPasswordsAsync(project, dialog.FileName).ConfigureAwait(false);
                        }
                        else
                        {
                           await this.projectExport.Export(project, dialog.FileName).ConfigureAwait(false);
                        }

                        bool isProjectValid = true;
                        foreach (IProjectIntegrityService service in this.projectIntegrityServices)
                        {
                           // The &= operator does not short-circuit, so every service repairs and
                           // validates even after one fails; with no services the project counts
                           // as valid.
                           isProjectValid &= service.RepairAndValidate();
                        }

                        if (!isProjectValid)
                        {
                           // The export file has already been written, so failed validation is
                           // only a warning and nothing is rolled back.
                           resultNotifier?.RegisterWarning(Resources.ProjectValidationAfterExportFailedButExportWentFine);
                        }

                        // Returning here skips the abort registration below, while the finally
                        // block still calls Notify.
                        return;
                     }
                  }

                  // User pressed cancel
                  resultNotifier?.RegisterUserAbort();
               }
               else
               {
                  // If login fails, don't export or continue working
                  resultNotifier?.RegisterUserAbort();
               }
            }
            catch (Exception e)
            {
               // Exceptions raised inside the try are recorded instead of rethrown, so the
               // returned task still completes normally.
               resultNotifier?.RegisterException(e);
            }
            finally
            {
               // Notify runs once per run that got past opener creation, after whichever outcome
               // was registered.
               resultNotifier?.Notify();
            }
         }
      }
   }
}
