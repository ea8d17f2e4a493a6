/*
 * Offers three project integrity steps: repair only, validate and repair, and runtime-critical
 * checks.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IProjectIntegrityStepFactory
    {
        IStep CreateRepairOnly();        
        IStep CreateValidateAndRepair();
        IStep CreateRuntimeCritical();
    }
}
