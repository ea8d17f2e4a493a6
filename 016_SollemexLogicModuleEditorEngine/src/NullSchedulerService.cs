namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using global::LogicModule.ObjectModel;

    /// <summary>
    /// Simulation of <see cref="ISchedulerService"/> that does not actually run anything.
    /// </summary>
    [Serializable]
    public class NullSchedulerService : ISchedulerService, INodeContextService, IDisposable
    {
        /// <inheritdoc />
        public DateTime Now => new DateTime(2010, 1, 1);

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public SchedulerToken InvokeAt(DateTime dueTime, Action action)
        {
            // Nothing is ever scheduled; the action is dropped and never runs. Callers still get a
            // fresh token to keep or pass back to Remove.
            return new SchedulerToken();
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public SchedulerToken InvokeIn(TimeSpan delay, Action action)
        {
            return new SchedulerToken();
        }

        /// <inheritdoc />
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        public bool Remove(SchedulerToken schedulerToken)
        {
            // Reports success for any token, including ones this service never issued.
            return true;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // There are no resources to free. The standard dispose pattern is kept so subclasses
            // can override Dispose(bool).
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
