/*
 * Answers component restriction queries by type urn alone. Both CanAdd overloads ignore their
 * models, count and location arguments and delegate to one check against the alarm system's known
 * component urns.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class ObsoleteAlarmComponentRestrictionService : IAlarmComponentRestrictionService
    {
        #region Public Methods

        /// <summary>
        /// The same urn always gives the same answer, whatever the count or model list.
        /// </summary>
        public IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, IEnumerable<string> componentModels, int count = 1)
        {
            return CanAddByTypeUrn(componentTypeUrn);
        }

        public IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, ILocationModel locationModel)
        {
            return CanAddByTypeUrn(componentTypeUrn);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Unknown urns give a result with the first flag true and a message naming the urn. Known
        /// urns give the first flag false, an empty message and the third flag true.
        /// </summary>
        private IAlarmComponentRestrictionServiceResult CanAddByTypeUrn(string componentTypeUrn)
        {
            if (!AlarmSystemTypeUrns.ComponentTypeUrns.Contains(componentTypeUrn))
            {
                return new AlarmComponentRestrictionServiceResult(true, $"The component with urn {componentTypeUrn} is not supported. Try to use the latest device package and OBVOBEX", false);
            }

            return new AlarmComponentRestrictionServiceResult(false, string.Empty, true);
        }

        #endregion Private Methods
    }
}
