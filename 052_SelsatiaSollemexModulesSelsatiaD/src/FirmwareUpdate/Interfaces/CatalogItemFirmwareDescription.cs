using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    /// <summary>
    /// Model to hold additional firmware information.
    /// !Attention! This model is much more a DTO then a complete model!
    /// 
    /// The XmlRpcEndpoint value is not always available.
    /// In this case the value keeps initialized.
    /// </summary>
    public class CatalogItemFirmwareDescription
    {
        /// <summary>
        /// The endpoint defaults to an empty relative Uri and 0, so the property is never null when
        /// no XmlRpc endpoint is known.
        /// </summary>
        public CatalogItemFirmwareDescription()
        {
            XmlRpcEndpoint = new Tuple<Uri, int>(new Uri(string.Empty, UriKind.RelativeOrAbsolute), 0);
        }

        /// <summary>
        /// The describing element for the XmlRpc endpoint
        /// </summary>
        public System.Tuple<Uri, int> XmlRpcEndpoint { get; set; }

        /// <summary>
        /// The flag indicates that a reset is needed after completing the update.
        /// </summary>
        public bool ResetNeeded { get; set; }
    }
}
