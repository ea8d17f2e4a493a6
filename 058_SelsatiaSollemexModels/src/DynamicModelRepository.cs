namespace Selsatia.Sollemex.Models
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    /// <summary>
    ///     Repository providing all accessible models at runtime.
    /// </summary>
    public class DynamicModelRepository : IDynamicModelRepository
    {
        #region Fields

        /// <summary>
        ///     Serves for registration of Services to enable model changes.
        /// </summary>
        private readonly IServiceObjectRegistration serviceObjectRegistration;

        /// <summary>
        ///     Dictionary containing all models available in the current project. No actual service calls are performed.
        ///     Models will already have been fetched during navigation retrieval.
        /// </summary>
        private readonly IDictionary<IIdObject, IServiceObject> modelDictionary;

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="DynamicModelRepository" /> class.
        /// </summary>
        /// <param name="serviceObjectRegistration">
        ///     The service object registration.
        /// </param>
        public DynamicModelRepository(IServiceObjectRegistration serviceObjectRegistration)
        {
            this.serviceObjectRegistration = serviceObjectRegistration;

            // The cache is keyed by IIdObject, so lookups rely on how that type defines equality
            // and hash code.
            this.modelDictionary = new Dictionary<IIdObject, IServiceObject>();
        }

        #region Public Methods and Operators

        /// <summary>
        ///     Gets the cached model object.
        /// </summary>
        /// <param name="idObject">
        ///     The id Object.
        /// </param>
        /// <returns>
        ///     The cached model.
        /// </returns>
        public IServiceObject GetCachedModel(IIdObject idObject)
        {
            // A missing id gives null instead of a KeyNotFoundException.
            if (!this.modelDictionary.ContainsKey(idObject))
            {
                return null;
            }

            return this.modelDictionary[idObject];
        }

        /// <summary>
        ///     Resets the model cache.
        /// </summary>
        public void Reset()
        {
            // Clearing the cache does not undo the collection registrations made in AddMissing.
            this.modelDictionary.Clear();
        }

        /// <summary>
        ///     Removes the model that is identified with the passed object.
        /// </summary>
        /// <param name="idObject">
        ///     The object identifying the model to remove.
        /// </param>
        public void Remove(IIdObject idObject)
        {
            // Removing an id that is not cached does nothing.
            this.modelDictionary.Remove(idObject);
        }

        /// <summary>
        ///     Add all models that are not yet in the cache.
        /// </summary>
        /// <param name="modelCollection">The models to add</param>
        public void AddMissing(IEnumerable<IServiceObject> modelCollection)
        {
            // Models with an id that is already cached are skipped, so each one is added and
            // registered only once. Duplicates inside one batch are not filtered by this check,
            // and Add would throw on the second.
            foreach (IServiceObject serviceObject in modelCollection.Where(serviceObject => !this.Contains(serviceObject.Id)))
            {
                this.Add(serviceObject);

                // Add notification on updates for the item
                this.serviceObjectRegistration.RegisterSingleCollection(serviceObject.Id.UriString);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Add the passed model to the cache.
        /// </summary>
        /// <param name="serviceObject">
        ///     The model.
        /// </param>
        public void Add(IServiceObject serviceObject)
        {
            // Dictionary.Add throws on a duplicate id, so callers must check Contains first, as
            // AddMissing does.
            this.modelDictionary.Add(serviceObject.Id, serviceObject);
        }

        /// <summary>
        ///     Check wether the model object is already in the concrete model object cache.
        /// </summary>
        /// <param name="idObject">
        ///     The id object.
        /// </param>
        /// <returns>
        ///     The result of the check.
        /// </returns>
        public bool Contains(IIdObject idObject)
        {
            return this.modelDictionary.ContainsKey(idObject);
        }

        #endregion
    }
}
