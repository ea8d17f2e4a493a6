namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Defines a single device component as part of a device package (from catalog).
    /// </summary>
    public interface IComponentCatalogItemModel : IDeviceComponentModel
    {
        /// <summary>
        /// Gets all urn's of the device package components.
        /// </summary>
        IEnumerable<string> ChannelTypeUrns { get; }

        /// <summary>
        /// Gets the system type of the device package.
        /// </summary>
        SystemTypeEnum SystemType { get; }

        /// <summary>
        /// Gets the component type code of the device package.
        /// </summary>
        string ComponentTypeCode { get; }

        /// <summary>
        /// Gets or sets the Channel count for each channel type.
        /// </summary>
        Dictionary<string, int> ChannelTypeCounts { get; set; }

        /// <summary>
        /// Gets the value of the given property.
        /// </summary>
        /// <typeparam name="T">the remaining type</typeparam>
        T GetComponentProperty<T>(string componentPropertyKey);
    }
}
