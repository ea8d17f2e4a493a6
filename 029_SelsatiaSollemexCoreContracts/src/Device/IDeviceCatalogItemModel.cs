/*
 * Defines three device contracts. A base carries a settable entity name. A catalog item model adds
 * release notes, a file path, a special-package flag and a reset-required flag. A component model
 * points back to its catalog item.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System;
    using System.Collections.Generic;

    using Core.Contracts.Device.Capability;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Version;

    public interface IDeviceBase
    {
        string EntityName { get; set; }
    }

    public interface IDeviceCatalogItemModel : IDeviceInfo, IProduct, IDeviceBase, IEquatable<IDeviceInfo>, ITaggedObject
    {
        List<string> ReleaseNotes { get; set; }

        string Filepath { get; set; }

        bool IsSpecialDevicePackage { get; }

        bool ResetRequired { get; set; }
    }

    public interface IDeviceComponentModel : IProduct, ITaggedObject
    {
        string ComponentUrn { get; }

        IDeviceCatalogItemModel CatalogItem { get; }

        bool ShowInCatalog { get; }
    }
}
