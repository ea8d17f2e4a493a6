/*
 * A step that also exposes a typed Result; it is covariant in the result type.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IStep<out TReturn> : IStep, IProgress 
    {
        TReturn Result { get; }
    }
}
