/*
 * A KNX project part whose constructor fixes the system type to KNX and presets a display name and
 * two-level group address notation.
 */
#region

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Core.Contracts;

#endregion

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class KnxProjectPartModel : ProjectPartModel, IKnxProjectPartModel
    {
        public KnxProjectPartModel(IIdObject idObject)
            : base(idObject)
        {
            this.SystemType = SystemTypeEnum.Knx;
            this.EntityName = "KNX Project Part";
            this.GroupAddressStyle = GroupAddressStyleEnum.TwoLevelNotation;
        }

        /// <summary>
        /// Starts as two-level notation, but callers can change it after construction.
        /// </summary>
        public GroupAddressStyleEnum GroupAddressStyle { get; set; }
    }
}
