/*
 * Wraps a multi-selection of id objects for drag and drop by pairing each id with the shared
 * source type in a SerializedServiceObject. The resulting list is enumerable. Both the list and
 * the source type round-trip through ISerializable under the keys "value" and "SourceType".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;

namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    [Serializable]
    public class MultiSelectTransferObject : IEnumerable<ISerializedServiceObject>, ISerializable
    {
        private readonly List<ISerializedServiceObject> idList;
        private readonly string sourceType;

        /// <summary>
        /// Provides a multiselect of id objects which implement ISerializable.
        /// </summary>
        public MultiSelectTransferObject(IEnumerable<IIdObject> idList, string sourceType)
        {
            this.sourceType = sourceType;
            this.idList = new List<ISerializedServiceObject>();
            // Input order is kept, and every wrapped item gets the same sourceType as the
            // container.
            this.idList.AddRange(idList.Select(ido => new SerializedServiceObject(ido, sourceType)));
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        public MultiSelectTransferObject(SerializationInfo info, StreamingContext context)
        {
            // The as casts yield null instead of throwing when a stored value has a different
            // type.
            idList = info.GetValue("value", typeof(List<ISerializedServiceObject>)) as List<ISerializedServiceObject>;
            sourceType = info.GetValue("SourceType", typeof(string)) as string;
        }

        /// <summary>
        /// Ids exposes the internal list itself, so adding or removing through it changes what is
        /// enumerated and serialized.
        /// </summary>
        public ICollection<ISerializedServiceObject> Ids
        {
            get
            {
                return idList;
            }
        }

        public string SourceType
        {
            get
            {
                return sourceType;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in the deserialization constructor.
            info.AddValue("value", idList, typeof(List<ISerializedServiceObject>));
            info.AddValue("SourceType", sourceType, typeof(string));
        }

        public IEnumerator<ISerializedServiceObject> GetEnumerator()
        {
            return idList.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator delegates to the generic one, so both walk the same list.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
