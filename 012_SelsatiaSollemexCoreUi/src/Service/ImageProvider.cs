/*
 * Resolves full image file paths for devices and their components from the parsed image
 * definitions. The definitions are fetched once in the constructor and kept for the provider's
 * lifetime. A device's main type comes from passing its Type string to the injected device-type
 * factory. A component is matched first by its parent device's main type and then by its TypeUrn.
 * When no entry matches, the result is null, not a path.
 */
namespace Selsatia.Sollemex.Core.Ui.Service
{
    using System;
    using System.IO;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Images;
    using Selsatia.Sollemex.Universal;

    public class ImageProvider : IImageProvider
    {
        private readonly Func<string, IDeviceType> createDeviceType;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly DeviceImage[] deviceImages;

        public ImageProvider(
            IDeviceImagePathParser deviceImagePathParser,
            Func<string, IDeviceType> createDeviceType,
            IRepositoryFactory repositoryFactory)
        {
            this.createDeviceType = createDeviceType;
            this.repositoryFactory = repositoryFactory;
            // The definitions are read here, once. Changes to ImagePaths.xml after construction
            // are not seen by this instance.
            this.deviceImages = deviceImagePathParser.GetDeviceImages();
        }

        public string GetDeviceImagePath(IPhysicalDeviceModel device)
        {
            var deviceImage = this.GetDevice(this.GetMainType(device));

            return this.CompletePath(deviceImage?.Path);
        }

        public string GetComponentImagePath(IComponentModelBase component)
        {
            // The repository is opened only to look up the component's parent device, and the
            // using block disposes it before returning.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var device = repository.GetParent<IPhysicalDeviceModel>(component);

                // Both lookups must succeed. If the device's main type has no entry, or no
                // component there has this URN, the path is null.
                return this.CompletePath(this.GetComponent(this.GetMainType(device), component.TypeUrn)?.Path);
            }
        }

        private string CompletePath(string fileName)
        {
            // The relative path from the XML is joined to the images folder, so
            // "Devices\Switch.png" becomes "<images folder>\Devices\Switch.png". A null name stays
            // null.
            return fileName != null ? Path.Combine(ApplicationPaths.Images, fileName) : null;
        }

        private DeviceImage GetDevice(string mainType)
        {
            // The first entry whose MainType equals the requested type wins, so later entries with
            // the same main type are never used.
            return this.deviceImages.FirstOrDefault(device => device.MainType.Equals(mainType));
        }

        private ComponentImage GetComponent(string mainType, string urn)
        {
            var deviceImage = this.GetDevice(mainType);

            return deviceImage != null ? this.GetComponent(deviceImage.Components, urn) : null;
        }

        private ComponentImage GetComponent(ComponentImage[] components, string urn)
        {
            return components.FirstOrDefault(component => component.Urn.Equals(urn));
        }
        private string GetMainType(IPhysicalDeviceModel device)
        {
            return this.createDeviceType(device.Type).MainType;
        }
    }
}
