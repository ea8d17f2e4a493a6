namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    using System.Collections.Generic;
    using System.Linq;
    using Contracts.Service;
    using Core.Contracts.Device;
    using Core.Contracts.Projects.Merge;
    using ConfigurationServiceClient.Contracts;
    using Models.Functions;
    using Universal.Extensions;

    /// <summary>
    /// Merges data from project repository with application repository
    /// </summary>
    public class ApplicationSpecificDataMerger : IProjectUserDataMerger
    {
        #region Private Fields

        /// <summary>
        /// The function service
        /// </summary>
        private readonly IFunctionService functionService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSpecificDataMerger"/> class.
        /// </summary>
        /// <param name="functionService">The function service.</param>
        public ApplicationSpecificDataMerger(IFunctionService functionService)
        {
            this.functionService = functionService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Executes the merge operation
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="userDataRepository">The user data repository.</param>
        /// <param name="physicalDeviceModel">The physical device model.</param>
        public void Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            // Every function stored in the user data has its app specific data copied onto the
            // function of the same id in the project.
            userDataRepository
                .GetEntities()
                .OfType<GenericFunctionModel>()
                .ForEach(deviceParameterHostModel =>
            {
                this.UpdateExistingParameterHostModel(repository, deviceParameterHostModel);                
            });

            // This runs after the update so functions that have no user data entry get their
            // settings cleared, not kept from earlier.
            this.ClearRemovedParameterHostModels(repository, userDataRepository);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the parameter host model if it still exists
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="deviceParameterHostModel">The device parameter host model.</param>
        private void UpdateExistingParameterHostModel(IRepository repository, GenericFunctionModel deviceParameterHostModel)
        {
            // A function that no longer exists in the repository is skipped, so its user settings
            // are dropped.
            var existingFunctionModel = repository.GetById<GenericFunctionModel>(deviceParameterHostModel.Id);

            // If the function is still present, update the app specific data
            if (existingFunctionModel != null)
            {
                existingFunctionModel.AppSpecificData.Update(deviceParameterHostModel.AppSpecificData);
                repository.Update(existingFunctionModel);
            }
        }

        /// <summary>
        /// Clears the removed parameter host models
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="userDataRepository">The user data repository.</param>
        private void ClearRemovedParameterHostModels(IRepository repository, IUserDataRepository userDataRepository)
        {
            // Clear all of the app settings for no longer existing functions
            var functions = this.functionService.GetFunctions()?.OfType<GenericFunctionModel>().ToArray() ?? new GenericFunctionModel[] { };
            // This query is lazy and runs again for each function checked below.
            var parameterHostModels = userDataRepository.GetEntities().OfType<GenericFunctionModel>();

            foreach (var functionModel in functions)
            {
                // Ids are matched with Equals, so a function with no user data entry is reset to
                // an empty parameter set list.
                if (parameterHostModels.FirstOrDefault(fm => fm.Id.Equals(functionModel.Id)) == null)
                {
                    functionModel.AppSpecificData.Update(new List<Models.Functions.Parameters.ParameterSet>());
                    repository.Update(functionModel);
                }
            }
        }

        #endregion
    }
}
