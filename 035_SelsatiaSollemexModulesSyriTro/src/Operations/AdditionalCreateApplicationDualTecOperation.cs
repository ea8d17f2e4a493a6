/*
 * Adds one DualTec application model, plus one file holding default non-null data, to a repository
 * when a sub-device supports the DualTec application type. CanExecute and both Execute overloads
 * check the sub-device's application types. The three-argument Execute resolves the currently
 * opened project and hands off to the four-argument one. That overload skips creation when the
 * artifacts provider already reports application models for the project.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    /// <inheritdoc />
    /// <remarks>
    ///     This IAdditionalCreateDeviceOperation data is to create DualTec data model in deviceCatalogRepository which is used when creating
    ///     dtDeviceApp
    /// </remarks>
    internal class AdditionalCreateApplicationDualTecOperation : IAdditionalCreateDeviceOperation
    {
        /// <summary>
        /// Source of the currently opened project, used only by the three-argument Execute.
        /// </summary>
        private readonly ICurrentProjectProvider projectProvider;
        private readonly Func<IIdObject, IApplicationModel> createApplicationModel;
        private readonly Func<IIdObject, IFileModel> createFileModel;
        /// <summary>
        /// May be null; Execute then cannot see existing applications and creates one whenever the
        /// sub-device has the DualTec type.
        /// </summary>
        private readonly IDualTecArtifactsProvider createDualTecArtifactsProvider;

        public AdditionalCreateApplicationDualTecOperation(ICurrentProjectProvider projectProvider, 
            Func<IIdObject, IApplicationModel> createApplicationModel, Func<IIdObject, IFileModel> createFileModel, 
            IDualTecArtifactsProvider createDualTecArtifactsProvider)
        {
            this.projectProvider = projectProvider;
            this.createApplicationModel = createApplicationModel;
            this.createFileModel = createFileModel;
            this.createDualTecArtifactsProvider = createDualTecArtifactsProvider;
        }

        #region Implementation of IAdditionalCreateDeviceOperation

        /// <inheritdoc />
        public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
        {
            return subDeviceModel.ApplicationTypes.Contains(ApplicationType.DualTec);
        }

        /// <inheritdoc />
        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            Execute(repository, deviceModel, subDeviceModel, projectProvider.GetCurrentOpenedProject());
        }

        /// <inheritdoc />
        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel,
            IProjectModel projectModel)
        {
            // Repeats the CanExecute check, so calling Execute directly for a non-DualTec
            // sub-device does nothing.
            if (subDeviceModel.ApplicationTypes.Contains(ApplicationType.DualTec) == false) return;

            // Skips creation when the provider already reports application models for this
            // project, so repeated calls do not add another DualTec application.
            if (createDualTecArtifactsProvider?.GetApplicationModels(repository, projectModel).Any() == true) return;
            
            var applicationModelId = IdObject.CreateNewId(projectModel, QualifiedName.Applications);
            var applicationModel = createApplicationModel(applicationModelId);
            applicationModel.Type = ApplicationType.DualTec;
            // Yields "dualtec", the enum member name "DualTec" lowercased, which becomes both the
            // logical and the entity name.
            var applicationName = Enum.GetName(typeof(ApplicationType), ApplicationType.DualTec)?.ToLower();
            applicationModel.LogicalName = applicationModel.EntityName = applicationName;
                
            repository.Create(applicationModel);
                
            // The file id is derived from the new application model, which places the file under
            // that application's Files.
            var fileModelId = IdObject.CreateNewId(applicationModel, QualifiedName.Files);
            var fileModel = createFileModel(fileModelId);
            // The file starts with the shared default non-null content, the same value
            // ProjectTemplateApplicationDataCleaner writes back.
            fileModel.Data = GetNonNullDefaultContent();
            repository.Create(fileModel);
        }

        private static byte[] GetNonNullDefaultContent()
        {
            return FileModelConstants.DefaultNonNullData;
        }

        #endregion
    }
}
