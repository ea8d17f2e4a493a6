namespace Selsatia.Sollemex.Core.DataPoints
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Builds a URN from an addressing prefix followed by the logical names of an object and its
    /// ancestors, root first, joined by ':' or '.'.
    /// </summary>
    public class EntityAddressingScheme : IEntityAddressingScheme
    {
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAddressingScheme"/> class.
        /// </summary>
        /// <param name="repositoryFactory">
        /// The repository factory.
        /// </param>
        public EntityAddressingScheme(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Provides the URN of the given entity.
        /// </summary>
        /// <param name="gdsObject">
        /// The gds object.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetUrn(IGdsObject gdsObject)
        {
            return this.GetUrn(gdsObject, repository: null);
        }

        /// <summary>
        /// Provides the URN of the given entity.
        /// </summary>
        /// <param name="gdsObject">The gdsObject.</param>
        /// <param name="repository">Optional: If provided, this repository is used to fetch the model hierarchy.</param>
        /// <returns>
        /// The entity's URN <see cref="string"/>.
        /// </returns>
        public string GetUrn(IGdsObject gdsObject, IRepository repository)
        {
            if (gdsObject == null)
            {
                return string.Empty;
            }

            // Without a caller repository, a repository is created and disposed for this call, so
            // the parent chain is fully read before it closes.
            var urnParts = repository != null ? this.CollectLogicalNamesWithinDataModel(gdsObject, repository) : this.CollectLogicalNamesWithinDataModel(gdsObject);

            // The prefix comes from the target object only, not from its ancestors.
            return this.CreateUrnRepresentation(gdsObject.AddressingSchemePrefix, urnParts.ToList());
        }

        /// <summary>
        /// Calculates the urn parts by iterating upon the object <see cref="IGdsObject"/>.ParentId dependency.
        /// </summary>
        /// <param name="currentEntity">
        /// The current entity.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/>.
        /// </returns>
        public IEnumerable<IGdsObject> CollectLogicalNamesWithinDataModel(IGdsObject currentEntity)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // ToList forces the lazy iterator to finish while the repository is still open;
                // returning the raw enumerable would query a disposed repository.
                return this.CollectLogicalNamesWithinDataModel(currentEntity, repository).ToList();
            }
        }

        /// <summary>
        /// Calculates the urn parts by iterating upon the object <see cref="IGdsObject"/>.ParentId dependency.
        /// </summary>
        /// <param name="currentEntity">
        /// The current entity.
        /// </param>
        /// <param name="repository">The repository used to fetchparent objects.</param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/>.
        /// </returns>
        public IEnumerable<IGdsObject> CollectLogicalNamesWithinDataModel(IGdsObject currentEntity, IRepository repository)
        {
            // Query for parent if ParentId is not null
            if (currentEntity != null)
            {
                var parentId = currentEntity.Id.GetParentIdObject();

                if (parentId != null)
                {
                    // Each ancestor costs one repository lookup, so the number of queries equals
                    // the depth of the hierarchy.
                    var parent = repository.GetById<IGdsObject>(parentId);
                    // The walk stops at a project model and does not include it; a null parent
                    // also stops here, since null is not an IProjectModel and the recursive call
                    // yields nothing for it.
                    if (!(parent is IProjectModel))
                    {
                        // Ancestors are yielded before the current entity, so the sequence runs
                        // from the topmost object down to the one asked for.
                        foreach (var item in this.CollectLogicalNamesWithinDataModel(parent, repository))
                        {
                            yield return item;
                        }
                    }
                }
            }

            if (currentEntity != null)
            {
                yield return currentEntity;
            }
        }

        /// <summary>
        /// For segments A(group 1), B(group 1), C(group 2) and prefix "p", this gives "p:A.B:C".
        /// </summary>
        private string CreateUrnRepresentation(string prefix, IList<IGdsObject> urnSegments)
        {
            IGdsObject lastObject = null;

            var urnBuilder = new StringBuilder();

            urnBuilder.Append(prefix);

            foreach (var urnSegment in urnSegments)
            {
                // The separator depends on the previous segment, so segment order decides the
                // result.
                urnBuilder.Append(this.GetSeparator(urnSegment, lastObject));

                urnBuilder.Append(this.GetName(urnSegment));

                lastObject = urnSegment;
            }

            return urnBuilder.ToString();
        }

        private char GetSeparator(IGdsObject current, IGdsObject lastObject)
        {
            // The first symbol has to be a prefix
            if (lastObject == null || AddressingSchemePreSeparatorAloneGroup.AloneGroups.Contains(current.AddressingSchemePreSeparatorGroup))
            {
                // The first segment always follows the prefix with ':', and objects in an alone
                // group always start a new ':' section.
                return ':';
            }

            if (current.AddressingSchemePreSeparatorGroup != lastObject.AddressingSchemePreSeparatorGroup)
            {
                return ':';
            }

            // Consecutive objects of the same separator group are joined with '.'.
            return '.';
        }

        private string GetName(IGdsObject currentEntity)
        {
            if (currentEntity is IProjectModel)
            {
                // A project model has its identifier used in place of a logical name; this only
                // happens when the entity passed in is itself a project.
                return ((IProjectModel)currentEntity).Id.Id;
            }

            return currentEntity.LogicalName;
        }
    }
}
