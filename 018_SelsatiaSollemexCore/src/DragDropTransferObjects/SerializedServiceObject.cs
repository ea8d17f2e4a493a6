/*
 * Pairs an id object with a source type string so the pair can be serialized for drag and drop,
 * stored under the keys "ServiceObjectId" and "SourceType".
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;

namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    [Serializable]
    public class SerializedServiceObject : ISerializedServiceObject
    {
        private readonly string sourceType;
        /// <summary>
        /// Not readonly because Id has a setter; replacing Id changes what GetObjectData writes
        /// afterwards.
        /// </summary>
        private IIdObject idObject;

        public SerializedServiceObject(IIdObject idObject, string sourceType)
        {
            this.idObject = idObject;
            this.sourceType = sourceType;
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected SerializedServiceObject(SerializationInfo info, StreamingContext context)
        {
            // The as casts give null instead of throwing when the stored values have another type.
            idObject = info.GetValue("ServiceObjectId", typeof(IIdObject)) as IIdObject;
            sourceType = info.GetValue("SourceType", typeof(string)) as string;
        }

        public IIdObject Id
        {
            get
            {
                return idObject;
            }

            set
            {
                idObject = value;
            }
        }

        public string SourceType
        {
            get
            {
                return sourceType;
            }
        }

        public string Name { get; private set; }
        
        /// <summary>
        /// Virtual so derived types can add their own entries; an override has to call this one to
        /// keep both keys present for deserialization.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ServiceObjectId", Id);
            info.AddValue("SourceType", this.SourceType);
        }
    }
}
