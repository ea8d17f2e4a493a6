/*
 * A disposable IRuntimeScope whose Register and Replace return the scope itself, so service
 * registrations can be chained before resolving.
 */
using System;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IExecutionScope : IDisposable, IRuntimeScope
    {
        IExecutionScope Register<T>(T service);
        IExecutionScope Replace<T>(T service);
    }
}
