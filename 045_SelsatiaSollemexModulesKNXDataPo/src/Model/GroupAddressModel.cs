/*
 * Holds one group address entity: its identity from the base class, plus a name, description and
 * 16-bit value, all settable after construction.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.ContractExtensions;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    public class GroupAddressModel : ModelBase, IGroupAddressModel
    {
        public GroupAddressModel(IIdObject id, string name, ushort value): base(id)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// The ushort type limits the value to 0 through 65535.
        /// </summary>
        public ushort Value
        {
            get;
            set;
        }

        public string Name { get; set; }
        public string Description { get; set; }
    }
}
