/*
 * Builds the two kinds of progress group from an enum name: commissioning groups carry only a name
 * and a display flag, while configuring groups also carry their component sub-state list.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using System;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal class ProgressGroupFactory : IProgressGroupFactory
    {
        /// <summary>
        /// Internal progress display is off unless requested.
        /// </summary>
        public IProgressGroup Create(CommissioningProgressGroupEnum groupName, bool showInternalProgress = false)
        {
            return new CommissioningProgressGroup()
            {
                Name = groupName,
                ShowInternalProgress = showInternalProgress
            };
        }

        public IProgressGroup Create(ConfiguringProgressGroupEnum groupName, String[] componentSubStates, bool showInternalProgress = false)
        {
            return new ConfiguringProgressGroup()
            {
                Name = groupName,
                ShowInternalProgress = showInternalProgress,
                ComponentSubStates = componentSubStates
            };
        }
    }
}
