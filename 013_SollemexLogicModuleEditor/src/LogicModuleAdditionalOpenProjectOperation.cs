using System.Collections.Generic;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Sollemex.LogicModule.Editor.Contracts;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Controller;

namespace Sollemex.LogicModule.Editor
{
    /// <summary>
    /// Checks missing nodes and after restore call load missing packages
    /// </summary>
    public class LogicModuleAdditionalOpenProjectOperation : IAdditionalOpenProjectOperation
    {
        private readonly IComponentContext container;
        private readonly INodeLibraryController controller;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LogicModuleAdditionalOpenProjectOperation(IComponentContext container, Controller.INodeLibraryController controller)
        {
            this.container = container;
            this.controller = controller;
        }

        /// <inheritdoc/>
        public AdditionalOpenProjectOperationResult Execute(IProjectModel projectModel)
        {
            // The file container models are resolved lazily through the container each time they
            // are needed, so the list is read twice when nodes are missing.
            if (controller.HasMissingNodes(GetFileContainer()))
            {
                // Missing packages are loaded only after the check finds gaps; projects with every
                // node present skip loading.
                controller.LoadMissingPackages(GetFileContainer());
                // The first flag reports that missing nodes were found, not whether loading them
                // succeeded.
                return new AdditionalOpenProjectOperationResult(true /* ignore the result of LoadMissingPackages */, false, "");
            }
            return new AdditionalOpenProjectOperationResult(false, false, "");
        }

        /// <summary>
        /// Read each file from container and create the FileContainerModel
        /// </summary>
        /// <returns>IEnumerable of FileContainerModel</returns>
        private IEnumerable<FileContainerModel> GetFileContainer()
        {
            return this.container.Resolve<ILogicEditorRepositoryService>().RetrieveFileContainerModels();
        }
    }
}
