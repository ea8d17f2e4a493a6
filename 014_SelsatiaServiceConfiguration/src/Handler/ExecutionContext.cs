/*
 * Names where a handler runs; Background is an alias of ForkWorkerThread, so both share the value
 * 1 and compare equal.
 */
namespace Selsatia.Service.Configuration.Handler
{
    public enum ExecutionContext
    {
        MainThread,
        ForkWorkerThread,
        Background = ForkWorkerThread
    }
}
