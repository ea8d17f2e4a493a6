namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    /// <summary>
    /// Patches a given key by prioritization
    /// </summary>
    internal class PrioritizedDataPatcher
        : IPrioritizedDataPatcher
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PrioritizedDataPatcher));

        private readonly IChangeAnalysis changeAnalysis;
        private readonly IEntryPatcher patcher;
        private readonly Lazy<IMergeActionList> mergeActionList;
        private readonly IActionFactory actionFactory;
        private readonly IXPathService xpathService;
        private Lazy<IDeviceRepository> deviceRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrioritizedDataPatcher"/> class.
        /// </summary>
        /// <param name="scope">Runtime scope</param>
        /// <param name="changeAnalysis">Change analysis service</param>
        /// <param name="patcher">Entry patcher</param>
        /// <param name="actionFactory">Action factory service</param>
        /// <param name="xpathService">Xpath service</param>
        public PrioritizedDataPatcher(IRuntimeScope scope, IChangeAnalysis changeAnalysis, IEntryPatcher patcher, IActionFactory actionFactory, IXPathService xpathService)
        {
            this.changeAnalysis = changeAnalysis;
            this.patcher = patcher;
            this.actionFactory = actionFactory;
            this.xpathService = xpathService;
            // Resolved lazily; the readonly list is cast to the writable interface because
            // conflicts are rewritten in Execute.
            this.mergeActionList = new Lazy<IMergeActionList>(() => (IMergeActionList)scope?.Resolve<IMergeActionReadonlyList>());
            this.deviceRepository = new Lazy<IDeviceRepository>(() => scope?.Resolve<IDeviceRepository>());
        }

        /// <summary>
        /// Flags to descide which action has to be executed
        /// </summary>
        [Flags]
        public enum ActionEnum
        {
            /// <summary>
            /// No action
            /// </summary>
            None = 0,

            /// <summary>
            /// OBVOBEX system data has changed
            /// </summary>
            ReplaceObvobexSystemData = 1,

            /// <summary>
            /// OBVOBEX prioritized data has changed
            /// </summary>
            ReplaceObvobexPrioritizedData = 2,

            /// <summary>
            /// GDS prioritized data has changed
            /// </summary>
            ReplaceGdsPrioritizedData = 4,

            /// <summary>
            /// User data need patching
            /// </summary>
            ReplaceUserData = 8,

            /// <summary>
            /// Replace conflict
            /// </summary>
            RemoveConflict = 16,
        }

        /// <summary>
        /// Result of a change analysis
        /// </summary>
        internal interface IResult
        {
            /// <summary>
            /// Gets a value indicating whether user data changed on both sides
            /// </summary>
            bool UserDataConflict { get; }

            /// <summary>
            /// Gets a value indicating whether user data changed on the obvobex side
            /// </summary>
            bool ObvobexUserDataChange { get; }

            /// <summary>
            /// Gets a value indicating whether obvobex prioritized data changed on the obvobex side
            /// </summary>
            bool ObvobexPrioritizedDataChangeOnObvobexSide { get; }

            /// <summary>
            /// Gets a value indicating whether gds prioritized data changed on the obvobex side
            /// </summary>
            bool GdsPrioritizedDataChangeOnObvobexSide { get; }

            /// <summary>
            /// Gets a value indicating whether gds prioritized data changed on the gds side
            /// </summary>
            bool GdsPrioritizedDataChangeOnGdsSide { get; }

            /// <summary>
            /// Gets the obvobex entry
            /// </summary>
            IEntry ObvobexEntry { get; }

            /// <summary>
            /// Gets the gds entry
            /// </summary>
            IEntry GdsEntry { get; }
        }

        /// <summary>
        /// Patches data by prioritization
        /// </summary>
        /// <param name="key">Entry key</param>
        public void Execute(IKey key)
        {
            var result = this.changeAnalysis?.GetChanges(key);
            // The factory maps the change flags to actions; the patcher only applies them.
            var action = this.actionFactory.Create(result);

            // Every replacement copies from the service entry into the device entry; the flags
            // only choose which path set is copied.
            if ((action & ActionEnum.ReplaceObvobexSystemData) == ActionEnum.ReplaceObvobexSystemData)
            {
                Log.Debug("Hashing: Replacing OBVOBEX System Data");
                // The path sets are taken from the service entry, not from the device entry.
                this.patcher.Replace(result?.GdsEntry, result?.ObvobexEntry, this.xpathService.GetObvobexSystemData(result?.ObvobexEntry));
            }

            if ((action & ActionEnum.ReplaceObvobexPrioritizedData) == ActionEnum.ReplaceObvobexPrioritizedData)
            {
                Log.Debug("Hashing: Replacing OBVOBEX Prioritized Data");
                this.patcher.Replace(result?.GdsEntry, result?.ObvobexEntry, this.xpathService.GetObvobexPrioritized(result?.ObvobexEntry));
            }

            if ((action & ActionEnum.ReplaceGdsPrioritizedData) == ActionEnum.ReplaceGdsPrioritizedData)
            {
                Log.Debug("Hashing: Replacing GDS Prioritized Data");
                this.patcher.Replace(result?.GdsEntry, result?.ObvobexEntry, this.xpathService.GetGdsPrioritized(result?.ObvobexEntry));
            }

            if ((action & ActionEnum.ReplaceUserData) == ActionEnum.ReplaceUserData)
            {
                Log.Debug("Hashing: Replacing User Data");
                this.patcher.Replace(result?.GdsEntry, result?.ObvobexEntry, this.xpathService.GetObvobexUserData(result?.ObvobexEntry));
            }

            // This must run last, so the repository stores the device document after all
            // replacements have been applied.
            if ((action & ActionEnum.RemoveConflict) == ActionEnum.RemoveConflict)
            {
                Log.Debug("Hashing: Replacing conflict by take patched xml");
                // The conflict entry in the merge list is replaced by a plain update action.
                this.mergeActionList.Value?.ReplaceUpdateByUpdateAction(key);
                this.deviceRepository.Value?.Update(key, result?.GdsEntry?.Document);
            }

            Log.Debug($"Hashing: Prioritization result: {result?.GdsEntry?.Document}");
        }
    }
}
