/*
 * Result wrapping an inner result, an exception and an async error-handling callback.
 */
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface INestedResult : IResult
    {
        IResult InnerResult { get; }
        Exception Exception { get; }
        Func<Task> HandleError { get; }
    }
}
