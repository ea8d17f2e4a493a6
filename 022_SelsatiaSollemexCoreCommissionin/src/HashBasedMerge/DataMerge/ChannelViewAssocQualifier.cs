/*
 * Decides whether an association link is kept during the data merge, looking only at its channel
 * view end, the target under QualifiedName.VdPeChanV. The link is accepted when that target is
 * already in the repository's model cache, or when the merge action list holds an AddEntity action
 * for its key; otherwise it is rejected. Both collaborators are resolved once from the runtime
 * scope at construction.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Types;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    internal class ChannelViewAssocQualifier : IAssocQualifier
    {
        private readonly IRepository repository;

        private readonly IMergeActionReadonlyList mergeActions;

        /// <summary>
        /// The scope must be an IRuntimeScope; the cast throws otherwise.
        /// </summary>
        public ChannelViewAssocQualifier(IExecutionScope scope)
        {
            this.repository = ((IRuntimeScope)scope).Resolve<IRepository>();

            this.mergeActions = ((IRuntimeScope)scope).Resolve<IMergeActionReadonlyList>();
        }

        public Task<bool> ShouldAddAssoc(IKeyedAssociationLink associationLink)
        {
            var shouldAddAssoc = false;

            // Only the channel view target is checked; any other targets of the link play no part
            // here.
            var key = associationLink.GetTarget(QualifiedName.VdPeChanV);
            if (this.repository.GetCachedModelById<IServiceObject>(key.Id) == null)
            {
                if (this.ChannelviewWillBeAdded(key))
                {
                    shouldAddAssoc = true;
                }
                else
                {
                    shouldAddAssoc = false;
                }
            }
            else
            {
                shouldAddAssoc = true;
            }

            return Task.FromResult(shouldAddAssoc);
        }

        private bool ChannelviewWillBeAdded(IKey channelviewKey)
        {
            // A null list or no action for the key gives a null ActionType, and Equals then
            // returns false.
            return ActionType.AddEntity.Equals(this.mergeActions?[channelviewKey]?.ActionType);
        }
    }
}
