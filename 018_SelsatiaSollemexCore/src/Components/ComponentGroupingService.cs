/*
 * Finds the group a component belongs to: from a component or sub-component id it loads the
 * entity, moves up to its owning component, and yields that component followed by those generic
 * sub-components that have at least one associated location. Each helper takes an optional
 * repository and passes it to the factory's CreateRepository, so nested calls inside one lookup
 * hand on the repository they already opened.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
    internal class ComponentGroupingService : IComponentGroupingService 
    {
        private readonly IRepositoryFactory factory;
        public ComponentGroupingService(IRepositoryFactory repositoryFactory)
        {
            factory = repositoryFactory;
        }

        /// <summary>
        /// Loads the entity for the id, then drops nulls; the parent component is yielded even when
        /// the lookup finds none.
        /// </summary>
        public IEnumerable<IEntityModel> GetAllGroupMembers(IIdObject groupMemberId)  
        {
            using (var repo = factory.CreateRepository())
            {
                return GetAllGroupMembers(GetEntity<IComponentModelBase>(groupMemberId, repo)).Where(groupMember => groupMember != null);
            }
        }

        /// <summary>
        /// A component is its own parent and is returned unchanged; a sub-component is resolved to
        /// its IComponentModel parent through the repository.
        /// </summary>
        public IComponentModelBase GetParentComponent(IComponentModelBase groupMember, IRepository repository = null)
        {
            IComponentModelBase component = null;
            if (groupMember is IComponentModel)
            {
             component = groupMember;   
            }
            else
            {
             using (var repo = factory.CreateRepository(repository))
             {
                component = repo.GetParent<IComponentModel>(groupMember);   
             }
            }
            return component;
        }

        public TResult GetEntity<TResult>(IIdObject id, IRepository repository)  where TResult : class
        {
            using (var repo = factory.CreateRepository(repository))
            {
                return repo.GetById<TResult>(id);
            }
        }
        
        /// <summary>
        /// Iterator: the parent is yielded first, before any child query runs, and the children
        /// follow in repository order.
        /// </summary>
        private IEnumerable<IEntityModel> GetAllGroupMembers(IComponentModelBase groupMember, IRepository repository = null)
        {
            using (var repo = factory.CreateRepository(repository))
            {
                var component = GetParentComponent(groupMember, repo);
                yield return component as IEntityModel;

                // A null child collection yields no children; children without a location
                // association are skipped.
                IEntityModel[] childGroup = repo.GetChildCollection<IEntityModel>(component, QualifiedName.GenericSubComponents)?.Where(child => HasOtherLocationAssociation(child, repo)).ToArray() ?? new IEntityModel[0];

                foreach (var children in childGroup)
                {
                    yield return children;
                }
            }
        }


        /// <summary>
        /// True when the entity has at least one ILocationModel associated under the combined
        /// sub-component and typed-element name.
        /// </summary>
        private bool HasOtherLocationAssociation(IEntityModel entity, IRepository repository)
        {
            return repository.GetAssociatedEntities<ILocationModel>(entity, QualifiedName.GenericSubComponentsAndTypedElementAssociation).Any();
        }

    }
}
