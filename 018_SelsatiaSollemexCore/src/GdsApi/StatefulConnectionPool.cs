/*
 * Keeps one stateful connection per device id and creates each on first request. Discovery state
 * events are only queued on the raising thread. A background thread takes them off one at a time
 * and passes each to its device's connection, until the shutdown event sets the closing flag.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using log4net;
using Prism.Events;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class StatefulConnectionPool : IStatefulConnectionPool
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StatefulConnectionPool));
        /// <summary>
        /// Called with the device id when the map has no connection for it yet.
        /// </summary>
        private readonly Func<string, IStatefulDeviceConnection> createStatefulConnection;
        /// <summary>
        /// With concurrent callers GetOrAdd may run the factory more than once, but only one
        /// connection per id is stored and returned.
        /// </summary>
        private readonly ConcurrentDictionary<string, IStatefulDeviceConnection> map = new ConcurrentDictionary<string, IStatefulDeviceConnection>();
        /// <summary>
        /// Separates the discovery event thread from the slower connection handling.
        /// </summary>
        private readonly ConcurrentQueue<StateEventEventArgs> queue = new ConcurrentQueue<StateEventEventArgs>();

        public StatefulConnectionPool(Func<string, IStatefulDeviceConnection> createStatefulConnection, IDeviceDiscoveryManager discoveryManager, IEventAggregator eventAggregator)
        {
            this.createStatefulConnection = createStatefulConnection;
            discoveryManager.StateEvent += DiscoveryManagerOnStateEvent;
            
            // The loop below checks this flag on each pass and stops once it is set.
            eventAggregator.GetEvent<GptShutdownEvent>().Subscribe(param => { ProgrammCloses = true; });

            // A background thread does not keep the process alive on exit.
            var threadRunningInBackground = new Thread(HandleEventsFromQueue) { IsBackground = true };
            threadRunningInBackground.Start();
        }

        protected bool ProgrammCloses { get; set; } = false;

        public IStatefulDeviceConnection GetConnection(string deviceId)
        {
            return this.map.GetOrAdd(deviceId, createStatefulConnection);
        }

        protected void DiscoveryManagerOnStateEvent(object sender, StateEventEventArgs stateEventEventArgs)
        {
            queue.Enqueue(stateEventEventArgs);
        }

        private void HandleEventsFromQueue()
        {
            // until the program ends the connection queue is proessed
            while (!ProgrammCloses)
            {
                if (queue.TryDequeue(out StateEventEventArgs stateEventEventArgs))
                {
                    try
                    {
                        // The first event for a device creates its connection.
                        var connection = GetConnection(stateEventEventArgs.Device.Uid);
                        Log.Info($"handling SSDP {stateEventEventArgs}");
                        // The returned task is not awaited, so the catch below only sees
                        // exceptions thrown before the call returns.
                        connection.HandleSsdpEventAsync(stateEventEventArgs.Online, stateEventEventArgs.Device);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"handling SSDP {stateEventEventArgs} failed", ex);
                    }
                }
              
                // The sleep follows every pass, so at most about ten events are handled per
                // second.
                Thread.Sleep(100);
            }
        }
    }
}
