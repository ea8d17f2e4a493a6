/*
 * Describes a device component for the catalog. Its product infos, channel type urns, property
 * dictionary, type code and system type are fixed at construction. The catalog flag and the
 * per-type channel counts stay settable.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    using System;
    using System.Collections.Generic;

    public class Component
    {
        /// <summary>
        /// The only public constructor. It chains to the private one first, so a null
        /// productInformations throws before channelTypeUrns is checked. ShowInCatalog defaults to
        /// true.
        /// </summary>
        public Component(IEnumerable<ProductInfo> productInformations, IEnumerable<string> channelTypeUrns, Dictionary<string, string> componentPropertyDictionary, string componentTypeCode, SystemTypeEnum systemType, bool showInCatalog = true)
            : this(productInformations, componentPropertyDictionary, componentTypeCode, systemType, showInCatalog)
        {
            if (channelTypeUrns == null)
            {
                throw new ArgumentNullException("channelTypeUrns");
            }

            this.ChannelTypeUrns = channelTypeUrns;
        }

        /// <summary>
        /// Rejects only a null productInformations. The property dictionary and type code are
        /// stored as given, null included.
        /// </summary>
        private Component(IEnumerable<ProductInfo> productInformations, Dictionary<string, string> componentPropertyDictionary, string componentTypeCode, SystemTypeEnum systemType, bool showInCatalog = true)
        {
            if (productInformations == null)
            {
                throw new ArgumentNullException("productInformations");
            }

            this.ProductInformations = productInformations;
            this.ShowInCatalog = showInCatalog;
            this.ComponentPropertyDictionary = componentPropertyDictionary;
            this.ComponentTypeCode = componentTypeCode;
            this.SystemType = systemType;
        }

        public IEnumerable<string> ChannelTypeUrns { get; private set; }

        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public Dictionary<string, int> ChannelTypeCounts { get; set; }

        public bool ShowInCatalog { get; set; }

        public IEnumerable<ProductInfo> ProductInformations { get; private set; }

        public Dictionary<string, string> ComponentPropertyDictionary { get; private set; }

        public string ComponentTypeCode { get; private set; }

        public SystemTypeEnum SystemType { get; private set; }
    }
}
