/*
 * Holds an id and a source type, and round-trips them through ISerializable under the keys
 * ServiceObjectId and SourceType. Id stays settable after construction, while SourceType is fixed.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.DragDrop
{
    [Serializable]
    public class SerializedServiceObject : ISerializedEntity, ISerializable
    {
        private readonly string sourceType;
        private IIdObject id;

        public SerializedServiceObject(IIdObject id, string sourceType)
        {
            this.id = id;
            this.sourceType = sourceType;
        }

        /// <summary>
        /// This constructor is protected, so only the serialization machinery or subclasses call
        /// it. It reads the same two keys that GetObjectData writes.
        /// </summary>
        protected SerializedServiceObject(SerializationInfo info, StreamingContext context)
        {
            this.id = info.GetValue("ServiceObjectId", typeof(IIdObject)) as IIdObject;
            this.sourceType = info.GetValue("SourceType", typeof(string)) as string;
        }

        public IIdObject Id
        {
            get => id;
            set => id = value;
        }

        public string SourceType => sourceType;

        public string Name { get; private set; }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ServiceObjectId", Id);
            info.AddValue("SourceType", SourceType);
        }
    }
}
