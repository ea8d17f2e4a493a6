/*
 * Outcome of a commissioning run: the overall status, all individual results, and flags for an
 * error and for an inconclusive outcome.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.Collections;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    public interface ICommissioningResult
    {
        IResult Status { get; }
        IEnumerable<IResult> Results { get; }
        bool HasError { get; }
        bool CommissioningInconclusive { get; }
    }
}
