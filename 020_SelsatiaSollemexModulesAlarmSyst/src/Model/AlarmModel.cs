/*
 * Alarm entity model that adds nothing to EntityModelBase beyond implementing IAlarmModel; its
 * constructor only forwards the id object to the base.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class AlarmModel : EntityModelBase, IAlarmModel
    {
        public AlarmModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
