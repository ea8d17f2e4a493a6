/*
 * Access-right entity for the alarm system: independent read, write and configure flags on top of
 * the base entity, all false until set.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class RightModel : EntityModelBase, IRightModel
    {
        public RightModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public bool Read { get; set; }

        public bool Write { get; set; }

        public bool Configure { get; set; }
    }
}
