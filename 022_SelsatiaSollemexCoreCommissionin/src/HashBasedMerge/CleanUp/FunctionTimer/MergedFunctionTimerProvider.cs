/*
 * Selects the FunctionTimer channels that the merge will update and that reference at least one
 * scene datapoint. It also logs each updated timer that has a timer configuration but no datapoint
 * references.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer
{
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;

    internal class MergedFunctionTimerProvider : IMergedFunctionTimerProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MergedFunctionTimerProvider));
        private readonly IEntityRetriever retriever;
        private readonly IMergeActionReadonlyList mergeActions;

        public MergedFunctionTimerProvider(IRuntimeScope scope)
        {
            this.retriever = scope?.Resolve<IEntityRetriever>();
            this.mergeActions = scope?.Resolve<IMergeActionReadonlyList>();
        }

        public IEnumerable<IXmlEntry> GetRelevantFunctionTimers()
        {
            // This is a deferred LINQ query that drops channels with no merge action or a
            // non-Update action. The retriever and merge list are queried again each time the
            // sequence is enumerated: once for logging here and again by the caller.
            IEnumerable<IXmlEntry> timers =
                this.retriever.GetChannels("de.selsatia.schema.channels.FunctionTimer").Where<IXmlEntry>(
                    channel =>
                    {
                        IMergeAction mergeAction = this.mergeActions[channel.Key];
                        return mergeAction != null && mergeAction.ActionType == ActionType.Update;
                    });

            foreach (var timerChannelWithoutDataPoints in
                timers.Where(channel => channel.GetNodes(XmlConstants.SceneDataPoint).Any() == false && channel.GetNodes(XmlConstants.Timer).Any()))
            {
                Log.Info("Timer with ID: " + timerChannelWithoutDataPoints.GetEntityId() + " has timer configured but no datapoints referenced.");
            }

            // Timers without any SceneDataPoint are excluded whether or not they have Timer nodes;
            // the log above reports only the subset that does have Timer nodes.
            return timers.Where(channel => channel.GetNodes(XmlConstants.SceneDataPoint).Any());
        }
    }
}
