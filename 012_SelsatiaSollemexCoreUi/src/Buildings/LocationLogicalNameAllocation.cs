/*
 * Hands out logical names for locations that don't clash with existing ones. The first Get call
 * opens a short-lived repository and caches the logical name of every location under the building
 * factory's entry point. Each call then has the property validator derive a name from the
 * suggestion against that set, and adds the result. Later calls therefore also avoid names handed
 * out earlier. Dispose drops the cache, so the next Get reloads it from the repository.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System.Collections.Generic;
    using System.Linq;
    using ConfigurationServiceClient.Contracts;
    using Contracts.Buildings;
    using Contracts.Validation;
    using Interfaces.Buildings;
    using IBuildingFactory = Selsatia.Sollemex.Core.Contracts.Buildings.IBuildingFactory;


    public class LocationLogicalNameAllocation :
        ILocationLogicalNameAllocation
    {
        #region   Construction

        public LocationLogicalNameAllocation(IBuildingFactory buildingFactory, IPropertyValidator propertyValidator,
                                             IRepositoryFactory repositoryFactory)
        {
            this.propertyValidator = propertyValidator;
            this.repositoryFactory = repositoryFactory;
            this.buildingFactory = buildingFactory;
        }

        #endregion

        #region   Public members

        public string Get(string suggestion)
        {
            // The repository is read only once per cache lifetime. Names created by earlier Get
            // calls but not yet saved exist only in this set.
            if (this.usedLogicalNames == null)
            {
                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    ILocationModel entryPoint = this.buildingFactory.GetEntryPoint();
                    this.usedLogicalNames = new HashSet<string>(
                        repository.GetTypedElementsRecursive(entryPoint).OfType<ILocationModel>().Select(c => c.LogicalName));
                }
            }

            string createdLogicalName = this.propertyValidator.CreateLogicalName(this.usedLogicalNames,
                                                                                 suggestion);
            // Recording the new name here keeps two calls with the same suggestion from receiving
            // the same name.
            this.usedLogicalNames.Add(createdLogicalName);
            return createdLogicalName;
        }


        public void Dispose()
        {
            this.usedLogicalNames = null;
        }

        #endregion

        #region   Internal members

        private readonly Selsatia.Sollemex.Core.Contracts.Validation.IPropertyValidator propertyValidator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IBuildingFactory buildingFactory;
        private HashSet<string> usedLogicalNames;

        #endregion
    }
}
