/*
 * Reads ImagePaths.xml from the application's image folder and turns it into an array of
 * DeviceImage records. Each record holds a main type, a relative path and its ComponentImage
 * entries, each with a URN and a path. GetDeviceImages reads and parses the file on the first call
 * and keeps the array in a field, so later calls return that same array without touching the file
 * service again. If the file does not exist, the result is an empty array plus a logged warning,
 * and that empty array is cached as well. A missing attribute becomes a null value, not an error.
 */
namespace Selsatia.Sollemex.Core.Ui.Service
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts.Images;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    public class DeviceImagePathParser : IDeviceImagePathParser
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceImagePathParser));

        private readonly IFileService fileService;

        /// <summary>
        /// Null means "not loaded yet". Once any array is assigned here, including an empty one,
        /// the file is never read again.
        /// </summary>
        private DeviceImage[] readDeviceImages;

        public DeviceImagePathParser(IFileService fileService)
        {
            this.fileService = fileService;
        }

        private struct XmlAttribute
        {
            public const string MainType = "mainType";
            public const string Urn = "urn";
            public const string Path = "path";
        }

        private struct XmlElement
        {
            public const string Images = "Images";
            public const string Devices = "Devices";
            public const string Device = "Device";
            public const string Components = "Components";
            public const string Component = "Component";
        }

        public DeviceImage[] GetDeviceImages()
        {
            if (this.readDeviceImages == null)
            {
                // The file is always looked for under ApplicationPaths.Images, for example
                // "<images folder>\ImagePaths.xml".
                var filePath = this.GetImageDefinitionFileName();
                var xmlFile = this.ReadFile(filePath);

                if (xmlFile != null)
                {
                    this.readDeviceImages = this.Parse(xmlFile);
                }
                else
                {
                    this.readDeviceImages = Array.Empty<DeviceImage>();
                    Log.Warn("Failed to read image library file.");
                }
            }

            return this.readDeviceImages;
        }

        private string GetImageDefinitionFileName()
        {
            var imagesPath = ApplicationPaths.Images;
            var fileName = Path.Combine(imagesPath, "ImagePaths.xml");

            return fileName;
        }

        private XDocument ReadFile(string filePath)
        {
            // Gives null when the file is absent, which sends GetDeviceImages into its empty-array
            // and warning branch.
            return this.fileService.FileExists(filePath) ? this.fileService.LoadFile(filePath) : null;
        }

        private DeviceImage[] Parse(XDocument xmlFile)
        {
            // Walks Images, then Devices, then Device. SingleOrDefault yields null when there is
            // no Devices element and throws when there is more than one. A null document or a
            // missing Devices element therefore leaves deviceNodes null.
            var deviceNodes = xmlFile?.Elements(XmlElement.Images)
                .Elements(XmlElement.Devices)
                .SingleOrDefault()
                ?.Elements(XmlElement.Device)
                .ToArray();

            // ToArray forces the lazy iterator here, so all nodes are converted once, before the
            // array is cached.
            return this.ParseDeviceNodes(deviceNodes).ToArray();
        }

        private IEnumerable<DeviceImage> ParseDeviceNodes(XElement[] deviceNodes)
        {
            // A null or empty node array yields an empty sequence, so Parse returns a zero-length
            // array rather than null.
            if (deviceNodes != null && deviceNodes.Any())
            {
                foreach (var node in deviceNodes)
                {
                    yield return this.DeviceNodeToModel(node);
                }
            }
        }

        private DeviceImage DeviceNodeToModel(XElement deviceNode)
        {
            var type = deviceNode.Attribute(XmlAttribute.MainType)?.Value;
            var path = deviceNode.Attribute(XmlAttribute.Path)?.Value;
            // Same single-element rule as for Devices: a Device without a Components element gets
            // an empty Components array, and two Components elements throw.
            var componentNodes = deviceNode.Elements(XmlElement.Components)
                .SingleOrDefault()
                ?.Elements(XmlElement.Component)
                .ToArray();
            var components = this.ParseComponentNodes(componentNodes).ToArray();

            return new DeviceImage { MainType = type, Path = path, Components = components };
        }

        private IEnumerable<ComponentImage> ParseComponentNodes(XElement[] componentNodes)
        {
            if (componentNodes != null && componentNodes.Any())
            {
                foreach (var node in componentNodes)
                {
                    yield return this.ComponentNodeToModel(node);
                }
            }
        }

        private ComponentImage ComponentNodeToModel(XElement componentNode)
        {
            // Attribute returns null when the attribute is missing, so the null-conditional leaves
            // Urn or Path null instead of throwing.
            var urn = componentNode.Attribute(XmlAttribute.Urn)?.Value;
            var path = componentNode.Attribute(XmlAttribute.Path)?.Value;

            return new ComponentImage { Urn = urn, Path = path };
        }
    }
}
