/*
 * A data point model that adds an object id, an index and a KNX integration flag; unlike the other
 * two, Index carries no JsonSerializable attribute.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
    public class DeviceDataPointModel : DataPointModelBase, IDeviceDataPointModel
    {
        public DeviceDataPointModel(IIdObject idObject) : base(idObject)
        {
        }

        [JsonSerializable]
        public string ObjectId { get; set; }

        public int Index { get; set; }

        [JsonSerializable]
        public bool KnxIntegration
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
