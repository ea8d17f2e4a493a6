/*
 * Collects a KNX data point and a name callback through chained calls, then passes both to the
 * display name resolver factory along with the listener host. The factory receives the callback
 * and host as given. This loader does not call the callback itself.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
    using System;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.ObjectModel;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Universal.Collections;

    public class KnxDataPointDisplayNameLoader : Loader
    {
        private readonly IDataPointDisplayNameResolverFactory dataPointDisplayNameResolverFactory;

        private IKnxDataPointModel datapointModel;

        private Action<string> action;

        public KnxDataPointDisplayNameLoader(IEntityLocalizerFactory localizerFactory, IDataPointDisplayNameResolverFactory dataPointDisplayNameResolverFactory)
            : base(localizerFactory)
        {
            this.dataPointDisplayNameResolverFactory = dataPointDisplayNameResolverFactory;
        }

        public KnxDataPointDisplayNameLoader Observe(IKnxDataPointModel knxDataPointModel)
        {
            this.datapointModel = knxDataPointModel;

            return this;
        }

        public KnxDataPointDisplayNameLoader OnDiplayNameChanged(Action<string> updateResult)
        {
            this.action = updateResult;

            return this;
        }

        /// <summary>
        /// Reads the fields set by Observe and OnDiplayNameChanged, so those calls must come first,
        /// or null is passed on. The chain ends here because nothing is returned.
        /// </summary>
        public void Register(IWeakEventListenerHost eventListenerHost)
        {
            this.dataPointDisplayNameResolverFactory.CreateDisplayName(this.datapointModel, this.action, eventListenerHost);
        }
    }
}
