using System.Collections.Generic;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.Assembler;

namespace Selsatia.Service.Configuration.Handler.Data
{
    /// <summary>
    /// One collection of a feed list: its urn, the access to it and its entities.
    /// </summary>
    public class CollectionData
    {
        public string CollectionUrn { get; set; }

        public Access Access { get; set; }

        public IList<IEntity> Entities { get; } = new List<IEntity>();
    }
}
