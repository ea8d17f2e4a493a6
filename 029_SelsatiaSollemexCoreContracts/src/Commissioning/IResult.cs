/*
 * A result status level with a system message and error detail.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IResult
    {
        ResultLevel Status { get; }
        String SystemMessage { get; }
        String ErrorDetail { get; }
    }
}
