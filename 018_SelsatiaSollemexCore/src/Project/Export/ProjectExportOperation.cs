/*
 * Exports a project to a file the user picks in a save dialog. If the project is not open yet, it
 * is opened for the duration of the call. Each physical device of every project part is handed to
 * one composite built from the injected commissioning plug-ins, and then the project and chosen
 * path go to the export service. Afterwards a project-wide integrity check runs, and the outcome
 * is reported as information, warning or error through the async notifier. The project is closed
 * again only when this method opened it.
 */
namespace Selsatia.Sollemex.Core.Project.Export {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Projects.Export;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
    using Selsatia.Sollemex.Core.Export;
    using Selsatia.Sollemex.Core.Interfaces.Export;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.FileDialog;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;

    /// <summary>
    /// Exports a project to a .obvobex file chosen by the user, after generating commissioning data for
    /// every physical device, then reports the outcome through the async notifier.
    /// </summary>
    public class ProjectExportOperation : IProjectExportOperation {

        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IProjectExportService projectExport;
        private readonly ISaveFileDialog saveFileDialog;
        private readonly IEnumerable<ICommissioningPlugIn> plugIns;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Combines the injected plug-ins into one composite; it is called once per confirmed
        /// export, so each device is offered to all plug-ins through a single GenerateData call.
        /// </summary>
        private readonly Func<IEnumerable<ICommissioningPlugIn>,ICommissioningPlugInComposite> commissioningPlugInCompositeCreator;
        private readonly IProjectIntegrityService projectIntegrityService;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IFileService fileService;

        public ProjectExportOperation(IProjectExportService projectExport,
                                      IAsyncResultNotifier asyncResultNotifier,
                                      ISaveFileDialog saveFileDialog,
                                      IEnumerable<ICommissioningPlugIn> plugIns,
                                      IRepositoryFactory repositoryFactory,
                                      Func<IEnumerable<ICommissioningPlugIn>,ICommissioningPlugInComposite> commissioningPlugInCompositeCreator,
                                      IProjectIntegrityService projectIntegrityService,
                                      ICurrentProjectProvider currentProjectProvider,
                                      IFileService fileService) {
            this.projectExport = projectExport;
            this.asyncResultNotifier = asyncResultNotifier;
            this.saveFileDialog = saveFileDialog;
            this.plugIns = plugIns;
            this.repositoryFactory = repositoryFactory;
            this.commissioningPlugInCompositeCreator = commissioningPlugInCompositeCreator;
            this.projectIntegrityService = projectIntegrityService;
            this.currentProjectProvider = currentProjectProvider;
            this.fileService = fileService;
        }

        public void Execute(IProjectModel project) {
            // The open state is captured before anything else so that the same flag decides at the
            // end whether to close, leaving a project the caller already had open untouched.
            bool projectIsOpen = this.currentProjectProvider.IsProjectOpen(project);
            if (!projectIsOpen) {
                this.currentProjectProvider.OpenProject(project);
            }

            // The extension is set before the filter, because the filter pattern is built from
            // DefaultExt, e.g. ".obvobex" gives "*.obvobex" (the dialog drops the leading dot).
            this.saveFileDialog.DefaultExt = ".obvobex";
            this.saveFileDialog.Filter = string.Format("{0}|*.{1}", Resources.ObvobexProjects, this.saveFileDialog.DefaultExt);
            // The entity name is passed through the file service before it becomes the suggested
            // file name, rather than being used as it stands.
            this.saveFileDialog.FileName = this.fileService.ValidateFileName(project.EntityName);
            // ShowDialog returns a nullable bool, and only an explicit true proceeds; false or
            // null skips the export but still reaches the close step below.
            bool? dialogResult = this.saveFileDialog.ShowDialog();
            if (dialogResult == true) {
                try {
                    // ToList enumerates the lazy device sequence in full, so its repository is
                    // created and disposed here, before any plug-in runs.
                    var devices = this.GetProjectDevices(project).ToList();
                    ICommissioningPlugInComposite comm = this.commissioningPlugInCompositeCreator(this.plugIns);
                    foreach (var phDevice in devices) {
                        // Data is generated for all devices before Export is called; an exception
                        // on any device stops the loop, skips the export and is reported by the
                        // catch below.
                        comm.GenerateData(phDevice);
                    }

                    this.projectExport.Export(new ProjectExportParameter {
                        Project = project,
                        FilePath = this.saveFileDialog.FileName
                    });
                    // Validation runs only after Export has returned; a false result gives a
                    // warning, not an error, because the export itself did not throw.
                    bool result = this.projectIntegrityService.ValidateThemAll();
                    if (!result) {
                        this.asyncResultNotifier.Notify(
                                                        Resources.ProjectValidationAfterExportFailedButExportWentFine,
                                                        InfoMessageEventLevel.Warning);
                    }
                    else {
                        this.asyncResultNotifier.Notify(Resources.ProjectExportSucceededText,
                                                        InfoMessageEventLevel.Information);
                    }
                }
                catch (Exception) {
                    // Exceptions from device lookup, generation, export or validation are all
                    // reported here as an error message instead of reaching the caller.
                    this.asyncResultNotifier.Notify(Resources.ProjectExportFailedText, InfoMessageEventLevel.Error);
                }
            }
            // Reached after a confirmed, cancelled or failed export alike, because exceptions are
            // handled above, so a project opened by this method is always closed again.
            if (!projectIsOpen) {
                this.currentProjectProvider.CloseProject();
            }
        }

        /// <summary>
        /// Iterator: nothing runs until enumeration starts, and the repository lives until the
        /// sequence ends or the enumerator is disposed. For example, parts holding 3 and 0 devices
        /// yield 3 devices in part order.
        /// </summary>
        private IEnumerable<IPhysicalDeviceModel> GetProjectDevices(IProjectModel project) {
            IRepository repository = this.repositoryFactory.CreateRepository();
            using (repository) {
                var projectParts = repository.GetChildren<IProjectPartModel>(project, TypeCategoryUrn.ProjectPart);
                foreach (var projectPartModel in projectParts) {
                    var children = repository.GetChildren<IPhysicalDeviceModel>(projectPartModel,
                                                                                TypeCategoryUrn.PhysicalDevice);
                    foreach (var physicalDeviceModel in children) {
                        yield return physicalDeviceModel;
                    }
                }
            }
        }
    }
}
