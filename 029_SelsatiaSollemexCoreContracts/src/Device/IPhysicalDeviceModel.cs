/*
 * Model of a physical device that combines many shared contracts (device info, product data,
 * package data, naming, tags, ordering, entity and eventing) with device-specific state. That
 * state covers download and data-sync timestamps, identity (DeviceId, MacAddress), and IP
 * configuration with its last-change time and a was-set flag. It also holds the commissioning
 * state, installer notes and stored credentials content.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IPhysicalDeviceModel : IDeviceInfo,
                                            IProduct,
                                            INamedEntity,
                                            IPackageData,
                                            ITaggedObject,
                                            IGdsObject,
                                            IServiceObject,
                                            IOrderedModel,
                                            IEntityModel,
                                            INotifyPropertyChanged,
                                            ISupportSpecificEventing
    {
        DateTime? LastDownload { get; set; }
        DateTime? LastDataSync { get; set; }
        string DeviceId { get; set; }
        string MacAddress { get; set; }
        bool IpConfigWasSet { get; set; }
        IIpConfiguration IpConfiguration { get; set; }
        DateTime? IpConfigurationLastChanged { get; set; }
        CommissioningStateType CommissioningState { get; set; }
        /// <summary>
        /// Credential providers are specified to read their credential fields from these notes.
        /// </summary>
        string InstallerNotes { get; set; }
        string DeviceCredentialsContent { get; set; }
    }
}
