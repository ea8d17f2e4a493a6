/*
 * Gives the shared project part model its alarm-system identity. The constructor passes the id
 * object to the base, then sets the system type, a fixed entity name and VDS conformity to false.
 * The other two flags keep their default of false.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class AlarmSystemProjectPartModel : ProjectPartModel, IAlarmSystemProjectPartModel
    {
        #region construction
        public AlarmSystemProjectPartModel(IIdObject idObject)
            : base(idObject)
        {
            SystemType = SystemTypeEnum.AlarmSystem;
            EntityName = "Alarm System Project Part";
            VdsConformity = false;
        }
        #endregion

        #region public properties
        public bool VdsConformity { get; set; }
        public bool SecurityGuard { get; set; }
        public bool UseKnx { get; set; }
        #endregion
    }
}
