/*
 * Serializable holder of a discovered service URI. It writes the URI as a string under the key
 * "Uri" and reads it back from that key.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    [Serializable]
    public class DiscoveredServiceModel : ISerializable, IDiscoveredServiceModel
    {
        private readonly Uri uri;

        public DiscoveredServiceModel(Uri uri)
        {
            this.uri = uri;
        }

        /// <summary>
        /// Deserialization constructor, where RelativeOrAbsolute lets relative strings round-trip
        /// as well as absolute ones.
        /// </summary>
        protected DiscoveredServiceModel(SerializationInfo info, StreamingContext context)
        {
            uri = new Uri(info.GetString("Uri"), UriKind.RelativeOrAbsolute);
        }

        public Uri Uri
        {
            get { return uri; }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Uri", Uri.ToString());
        }
    }
}
