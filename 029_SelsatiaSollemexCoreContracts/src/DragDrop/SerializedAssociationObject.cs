/*
 * Pairs a wrapped service object with an association id, and reads Id, SourceType and Name through
 * to that wrapped object. GetObjectData writes both parts under fixed keys, which the
 * serialization constructor reads back.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.DragDrop
{
    [Serializable]
    public class SerializedAssociationObject : ISerializedAssociationObject, ISerializable
    {
        private readonly ISerializedServiceObject serializedServiceObject;

        public SerializedAssociationObject(ISerializedServiceObject serviceObject, IIdObject associationId)
        {
            serializedServiceObject = serviceObject;
            AssociationId = associationId;
        }

        public SerializedAssociationObject(IIdObject serviceObjectId, IIdObject associationObjectId, string name)
            : this(new SerializedServiceObject(serviceObjectId, name), associationObjectId)
        {
        }

        public SerializedAssociationObject(SerializationInfo info, StreamingContext context)
        {
            // These key strings must match the ones written in GetObjectData exactly, or the
            // values do not round-trip.
            serializedServiceObject = info.GetValue("serializedServiceObject", typeof(ISerializedServiceObject)) as ISerializedServiceObject;
            AssociationId = info.GetValue("AssociationId", typeof(IIdObject)) as IIdObject;
        }

        public IIdObject AssociationId { get; private set; }

        public IIdObject Id
        {
            get => serializedServiceObject.Id;
            // Id cannot be assigned here, because the setter always throws. The identity comes
            // only from the wrapped object.
            set => throw new NotSupportedException();
        }

        public string SourceType => serializedServiceObject.SourceType;

        public string Name => serializedServiceObject.Name;

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the association id and the wrapped object are stored. Id, SourceType and Name
            // are rebuilt from the wrapped object after deserialization.
            info.AddValue("AssociationId", AssociationId);
            info.AddValue("serializedServiceObject", serializedServiceObject);
        }
    }
}
