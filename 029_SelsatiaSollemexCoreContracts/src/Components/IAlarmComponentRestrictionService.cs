using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// This service shall be used before using a <see cref="IAlarmComponentService"/>.create operation
    /// to ensure restrictions
    /// </summary>
    public interface IAlarmComponentRestrictionService
    {
        /// <summary>
        /// Checks the possibility to add an amount of <paramref name="count"/> <see cref="IAlarmComponentModel"/> instances.
        /// </summary>
        IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, IEnumerable<string> componentModelTypeUrns, int count = 1);

        /// <summary>
        /// Takes the configured <see cref="IOpMode"/> of the <paramref name="locationModel"/> into account
        /// to check a restriction on how many <paramref name="componentTypeUrn"/> can be located in a <see cref="ILocationModel"/>
        /// </summary>
        IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, ILocationModel locationModel);
    }
}
