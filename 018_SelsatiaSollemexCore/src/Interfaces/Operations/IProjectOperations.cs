using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

namespace Selsatia.Sollemex.Core.Interfaces.Operations
{
    /// <summary>
    ///     Provides methods handling project creation/deletion.
    /// </summary>
    public interface IProjectOperations
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Create a new project tied to a DynamicModel
        /// </summary>
        /// <param name="name">Name of new project</param>
        /// <returns>The created DynamicModel</returns>
        IDynamicModel Create(string name);

        /// <summary>
        ///     Delete a DynamicModel tied project model.
        /// </summary>
        /// <param name="toDelete">DynamicModel to delete</param>
        /// <param name="projects">Collection of DynamicModel</param>
        void Delete(IDynamicModel toDelete, IDynamicModelCollection projects);

        #endregion
    }
}
