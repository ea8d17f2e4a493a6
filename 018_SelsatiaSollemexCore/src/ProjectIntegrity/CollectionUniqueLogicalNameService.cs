/*
 * Scans every stored object for logical names that repeat within the same parent collection and
 * reports each repeat. RepairAndValidate asks GetAllCollections for the objects grouped by
 * collection, with the "projects" collection left out. It then walks each group with a set of
 * names already seen. Each repeated name is turned into a message by CreateErrorMessage, which
 * adds a hint on what to remove. Each run clears the messages from the previous run, and the
 * result is true only when no messages were produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    public class CollectionUniqueLogicalNameService : IProjectIntegrityService
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(CollectionUniqueLogicalNameService));
        public List<string> ValidationMessages { get; } = new List<string>();

        private readonly IRepositoryFactory _repositoryFactory;

        public CollectionUniqueLogicalNameService(IRepositoryFactory repositoryFactory)
        {
            _repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// The seen-name set is rebuilt for each collection, so the same logical name in two
        /// different collections is not reported. Only the second and later occurrences are
        /// reported: three objects named "X" in one collection give two identical messages, and
        /// each is logged as well.
        /// </summary>
        public bool RepairAndValidate()
        {
            ValidationMessages.Clear();

            foreach (var collection in GetAllCollections())
            {
                var logicalNames = new HashSet<string>();

                foreach (var gdsObject in collection)
                {
                    if (logicalNames.Contains(gdsObject.LogicalName))
                    {
                        var errorMessage = CreateErrorMessage(collection, gdsObject.LogicalName);
                        ValidationMessages.Add(errorMessage);

                        Log.Error(errorMessage);
                    }
                    else
                    {
                        logicalNames.Add(gdsObject.LogicalName);
                    }
                }
            }

            return ValidationMessages.IsEmpty();
        }

        public bool Repair()
        {
            return true;
        }

        private string CreateErrorMessage(IGrouping<string, IGdsObject> collection, string duplicatedLogicalName)
        {
            var message = $"Duplicated logical name found: '{duplicatedLogicalName}' in collection {collection.Key}. ";

            // The hint points at the first duplicate that is neither a channel nor a device data
            // point. If all of them are, the hint names the physical device that is the parent of
            // the first duplicate, looked up through a repository opened just for this query.
            var duplicates = collection.Where(entity => entity.LogicalName == duplicatedLogicalName).ToList();
            var duplicatedEntity = duplicates.FirstOrDefault(candidate =>
                !(candidate is IChannelModel) && !(candidate is IDeviceDataPointModel));
            if (duplicatedEntity == null)
            {
                using (var rep = _repositoryFactory.CreateRepository())
                {
                    var device = rep.GetParent<IPhysicalDeviceModel>(duplicates.First());
                    message = $"{message}You may have to remove the device '{device.EntityName}' and create it anew.";
                }
            }
            else
            {
                message = $"{message}You can try to remove '{GetName(duplicatedEntity)}'. ";
            }

            return message;
        }

        /// <summary>
        /// Uses the entity name when the object has a non-empty one, otherwise falls back to its
        /// logical name.
        /// </summary>
        private string GetName(IGdsObject gdsObject)
        {
            var name = (gdsObject as INamedEntity)?.EntityName;
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }

            return gdsObject.LogicalName;
        }

        /// <summary>
        /// Objects are grouped by the parent collection derived from their id. ToList runs the
        /// query while the repository is still open, before the using block disposes it.
        /// </summary>
        private List<IGrouping<string, IGdsObject>> GetAllCollections()
        {
            using (var repository = _repositoryFactory.CreateRepository())
            {
                var allGdsObject = repository.GetAllServiceObjects().OfType<IGdsObject>();
                var gdsObjectsGroupedByCollection = allGdsObject.GroupBy(g => g.Id.GetParentCollection());

                // The 'projects' collection is union of all project* collections and thus leads to false positives using this logic.
                var resultCollections = gdsObjectsGroupedByCollection.Where(g => g.Key != "projects");
                return resultCollections.ToList();
            }
        }
    }
}
