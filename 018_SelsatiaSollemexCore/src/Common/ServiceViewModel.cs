/*
 * Wraps a discovered service URI as a view model whose only state is that string. ToString returns
 * it, and custom binary serialization stores and restores it under the key "Uri".
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Common
{
    [Serializable]
    public class ServiceViewModel : IServiceViewModel, ISerializable
    {
        public ServiceViewModel(string discoveredServiceUri)
        {
            Uri = discoveredServiceUri;
        }

        protected ServiceViewModel(SerializationInfo info, StreamingContext context)
        {
            Uri = info.GetString("Uri");
        }

        public string Uri { get; }

        /// <summary>
        /// Holds no resources; Dispose only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Uri", Uri);
        }

        public override string ToString()
        {
            return Uri;
        }
    }
}
