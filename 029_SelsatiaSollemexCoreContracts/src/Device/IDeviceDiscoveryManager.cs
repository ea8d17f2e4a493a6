/*
 * Lifecycle contract for discovery: Start and Stop control it, Started reports its state, and
 * StateEvent publishes state changes. Autofac's IStartable lets the container call Start when it
 * is built.
 */
using System;

using Autofac;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    // ReSharper disable once InconsistentNaming
    public interface IDeviceDiscoveryManager : IDisposable, IStartable
    {
        event EventHandler<StateEventEventArgs> StateEvent;

        bool Started { get; }

        void Start();

        void Stop();
    }
}
