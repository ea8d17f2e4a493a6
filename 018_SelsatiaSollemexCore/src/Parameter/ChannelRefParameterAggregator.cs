/*
 * Finds the channel reference models that a parameter channel reference points to. It searches the
 * host model and, when the host is a component, each of that component's generic sub-components.
 * GetChannelRefs opens one repository and lists the sub-components. It then calls
 * GetChannelRefsFromParent for the host and once per sub-component, passing the same open
 * repository, and concatenates the results with the host's matches first.
 */
namespace Selsatia.Sollemex.Core.Parameter
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Gets the referenced channel models of a parameter channel reference model.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Parameter.IChannelRefParameterAggregator" />
    public class ChannelRefParameterAggregator : IChannelRefParameterAggregator
    {
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelRefParameterAggregator"/> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        public ChannelRefParameterAggregator(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        /// <inheritdoc />
        public IEnumerable<IChannelRefModel> GetChannelRefs(IParameterHostBaseModel parameterHostModel, IParameterChannelRefModel genericParameterChannelRefModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Only a component host contributes sub-components. Any other kind of host, or a
                // null child collection, gives an empty array, so only the host's own references
                // are searched.
                var subComponents = parameterHostModel is IComponentModel componentModel ?
                                        repository.GetChildCollection<ISubComponentModel>(componentModel, QualifiedName.GenericSubComponents)?.ToArray() ?? new ISubComponentModel[0] :
                                        new ISubComponentModel[0];

                // The repository is disposed when this method returns, so both lookups are
                // materialised with ToArray while the repository is open.
                return this.GetChannelRefsFromParent(parameterHostModel, genericParameterChannelRefModel, repository)
                           .Concat(
                               subComponents
                                   .SelectMany(subComponent => this.GetChannelRefsFromParent(subComponent, genericParameterChannelRefModel, repository)))
                           .ToArray();
            }
        }

        /// <summary>
        /// Returns a lazy filter over the parent's ChannelRefs children, so the caller must
        /// enumerate it before the repository passed in is disposed.
        /// </summary>
        private IEnumerable<IChannelRefModel> GetChannelRefsFromParent(IParameterHostBaseModel parameterHostModel,
                                                                       IParameterChannelRefModel genericParameterChannelRefModel,
                                                                       IRepository repository)
        {
            var channelReferences = repository.GetChildCollection<IChannelRefModel>(parameterHostModel, QualifiedName.ChannelRefs);
            // A reference is kept when its ReferenceUrn appears among the parameter's Values, and
            // a null child collection becomes an empty result. For example, Values {A, B} and
            // children with URNs A and C yield only the child with URN A.
            return channelReferences
                ?.Where(channelRef => genericParameterChannelRefModel.Values.Contains(channelRef.ReferenceUrn))
                ?? new IChannelRefModel[0];
        }
    }
}
