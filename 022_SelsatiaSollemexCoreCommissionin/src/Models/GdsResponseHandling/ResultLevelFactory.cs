/*
 * Maps a component result state to a result level. Success maps to Success, EfinInvalid to Error,
 * and Error to the milder Warning. Idle and Used map to NotSet.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    internal static class ResultLevelFactory
    {
        public static ResultLevel Create(ComponentResultStates? state)
        {
            
            if (state.HasValue)
            {
                switch (state.Value)
                {
                    case ComponentResultStates.Success:
                        return ResultLevel.Success;
                    case ComponentResultStates.EfinInvalid:
                        return ResultLevel.Error;
                    case ComponentResultStates.Error:
                        return ResultLevel.Warning;
                    case ComponentResultStates.Idle:
                    case ComponentResultStates.Used:
                        return ResultLevel.NotSet;
                }
            }
            // A null state, and any state value not listed in the switch, also give NotSet.
            return ResultLevel.NotSet;
        }
    }
}
