namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    /// <summary>
    /// class provides access to the created objects, can be used to retrieve objects by their configuration id and to keep track of all newly created objects.
    /// </summary>
    public class CreationOperationBase
    {
        #region Constants and Fields

        /// <summary>
        ///  The logger shared between all creation operations.
        /// </summary>
        protected static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CreationOperationBase));

        #endregion

        #region Properties

        /// <summary>
        /// All objects that have been created so far.
        /// </summary>
        protected IDictionary<int, IServiceObject> AllCreatedObjects { get; set; }

        /// <summary>
        /// Objects created during the current call of <see cref="IProjectCreationOperation.AddProjectElement"/>
        /// </summary>
        protected IDictionary<int, IServiceObject> NewCreatedObjects { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// This method can be used to reference entities of previously created devices.
        /// </summary>
        /// <param name="id">
        /// The configuration service id if of the entity of the given template.
        /// </param>
        /// <typeparam name="T">
        /// The type of the template for the entity.
        /// </typeparam>
        /// <returns>
        /// The newly created entity or <see langword="null"/> if there is no entity for the given id in <see cref="AllCreatedObjects"/> or it is not of the specified type.
        /// </returns>
        protected T GetCreatedModel<T>(int id) where T : class
        {
            // Both a missing id and a type mismatch return null after the same warning, so callers
            // must check for null.
            if (this.AllCreatedObjects.ContainsKey(id) && this.AllCreatedObjects[id] is T createdObject)
            {
                return createdObject;
            }

            Log.Warn($"ServiceObject with configuration id {id} was not found/created.");

            return null;
        }

        #endregion
    }
}
