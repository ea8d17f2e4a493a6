/*
 * Gives each object a distinct integer id, counting upward from a start value. GenerateId hands
 * out the next number to objects it has not seen before, and Add stores an id chosen by the
 * caller. The indexer reads an id that is already stored.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    using Selsatia.Sollemex.Universal.Extensions;

    using System;

    public class ObjectIdMapper<TType>
    {
        public ObjectIdMapper(int startId = 1)
        {
            // Ids start at 1 unless the caller asks otherwise.
            this.currentId = startId;
        }

        public ObjectIdMapper(IEnumerable<TType> objects, int startId = 1)
        {
            this.currentId = startId;

            // Ids follow the order of enumeration, and repeated objects keep their first id: [a,
            // b, a] with start 1 gives a=1 and b=2.
            objects.ForEach(obj => this.GenerateId(obj));
        }

        private int currentId;

        /// <summary>
        /// Keys match by the equality of TType, so equal objects share a single id.
        /// </summary>
        private readonly IDictionary<TType, int> idMap = new Dictionary<TType, int>();

        public int this[TType obj]
        {
            get
            {
                if (this.idMap.ContainsKey(obj))
                {
                    return this.idMap[obj];
                }

                // Reading an object that has no id throws; use GenerateId to create one on demand.
                throw new Exception("No key found");
            }
        }

        public int GenerateId(TType obj)
        {
            // For an object that is already known, the counter does not move and its stored id is
            // returned.
            if (!this.idMap.ContainsKey(obj))
            {
                this.idMap.Add(obj, this.currentId);
                this.currentId++;
            }
            return this.idMap[obj];
        }

        public int Add(TType obj, int id)
        {
            if (!this.idMap.ContainsKey(obj))
            {
                // This rejects an id already held by a different object, so no two objects share
                // an id.
                if (this.idMap.Values.Any(idFromMap => idFromMap == id))
                {
                    throw new Exception(string.Format("ID {0} already used in map", id));
                }

                this.idMap.Add(obj, id);
            }

            return id;
        }
    }
}
