/*
 * Holds one group address read from a KNX project: its identifiers, text and 16-bit address. Its
 * datapoint type reference and object size start empty and are set after construction.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxProjGroupAddress
    {
        public string Description { get; private set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public ushort Address { get; private set; }
        public string DatapointTypeRefId { get; set; }
        public string ObjectSize { get; set; }

        public KnxProjGroupAddress(string id, string name, string description, ushort address)
        {
            Id = id;

            Name = name;
            // A null description is stored as empty text, so readers never see null here.
            Description = description ?? string.Empty;
            Address = address;
            ObjectSize = string.Empty;
            DatapointTypeRefId = string.Empty;
        }
    }
}
