/*
 * Data holders pairing a device main type with an image path and an array of component images
 * keyed by URN.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Images
{
    public class ComponentImage
    {
        public String Urn { get; set; }
        public String Path { get; set; }
    }

    public class DeviceImage
    {
        public String MainType { get; set; }
        public String Path { get; set; }
        public ComponentImage[] Components { get; set; }
    }
}
