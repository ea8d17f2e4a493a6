/*
 * Controls a simulation run. It listens to engine debug callbacks and raises events when the next
 * node is reached or a page state changes. It manages breakpoints by node id and offers break,
 * continue, stepping and a speed factor. It is IDisposable, so its owner must dispose it.
 */
namespace Sollemex.LogicModule.Editor.Simulation
{
    using System;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.Engine.Core.Debug;

    public interface IDebugger : IDebugListener, IDisposable
    {
        event EventHandler<NextNodeEventArgs> NextNodeReached;

        event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        LogicRuntime LogicRuntime { get; }

        StepMode Mode { get; }

        void Break();

        void ClearAllBreakpoints();

        void ContinueSimulation();

        void DeleteBreakpoint(string nodeId);

        void SetBreakpoint(string nodeId);

        void SetSpeed(double factor);

        void StepEvent();

        void StepNext();
    }
}
