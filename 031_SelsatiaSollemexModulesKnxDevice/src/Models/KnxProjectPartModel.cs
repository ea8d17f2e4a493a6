/*
 * Holds the KNX system settings of a project part: the base project-part data plus the group
 * address style.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.KnxDevices.Models
{
    public class KnxProjectPartModel : ProjectPartModel, IKnxSystemSettingsModel
    {
        public KnxProjectPartModel(IIdObject idObject)
            : base(idObject)
        {
            SystemType = SystemTypeEnum.Knx;
            EntityName = "KNX System Settings";
            // These are only defaults; the parser overwrites GroupAddressStyle from the stored XML
            // after the model is constructed.
            GroupAddressStyle = GroupAddressStyleEnum.ThreeLevel;
        }

        public GroupAddressStyleEnum GroupAddressStyle { get; set; }
    }
}
