/*
 * Wraps one merge action as an executable operation. Execute first applies the action against the
 * device repository, then looks up the persistence handler registered for the action's ActionType
 * and runs it with the key and both repositories. ActionType and Id pass straight through from the
 * action; DataMergeService uses them to order and qualify operations.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    using Autofac.Features.Indexed;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Logging;

    internal class MergeOperation : IMergeOperation
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(MergeOperation));

        private readonly IMergeAction mergeAction;
        /// <summary>
        /// Autofac keyed lookup: one persistence handler per ActionType.
        /// </summary>
        private readonly IIndex<ActionType, IMergePersistenceHandler> mergePersistenceHandler;
        private readonly IRepository repository;
        private readonly IDeviceRepository deviceRepository;

        public MergeOperation(
            IMergeAction mergeAction,
            IIndex<ActionType, IMergePersistenceHandler> mergePersistenceHandler,
            IExecutionScope scope)
        {
            this.mergeAction = mergeAction;
            this.mergePersistenceHandler = mergePersistenceHandler;

            this.repository = ((IRuntimeScope)scope).Resolve<IRepository>();
            this.deviceRepository = ((IRuntimeScope)scope).Resolve<IDeviceRepository>();
            Log.Debug($"Hashing: Created MergeOp {this}");
        }

        public ActionType ActionType => this.mergeAction.ActionType;

        public IKey Id => this.mergeAction.Key;

        public Task Execute(bool overwriteDevice)
        {
            Log.Debug($"HASHING: Executing {this}");
            // The merge runs synchronously and finishes before the persistence handler is looked
            // up or started.
            this.mergeAction.Merge(overwriteDevice, this.deviceRepository);

            // A null handler, or a null task from it, leaves the task null and leads to the
            // warning below.
            var mergePersistenceTask = this.mergePersistenceHandler[this.ActionType]?.Execute(this.Id, this.repository, this.deviceRepository);

            if (mergePersistenceTask == null)
            {
                Log.Warn($"Hashing: no merge persistence handler found for {this.ActionType}. Skipping merge operation {this}");
            }

            // A completed task replaces null so callers can always await the result; the merge
            // applied above is not undone.
            mergePersistenceTask = mergePersistenceTask ?? Task.FromResult((IMergePersistenceHandler)null);

            return mergePersistenceTask;
        }

        public override string ToString()
        {
            return $"{nameof(MergeOperation)}: {this.mergeAction.ActionType} : {this.mergeAction.Key}";
        }
    }
}
