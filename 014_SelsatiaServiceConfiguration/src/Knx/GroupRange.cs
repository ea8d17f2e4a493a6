/*
 * Represents a named group address range bounded by RangeStart and RangeEnd. Parent links it to
 * its enclosing range, so nested ranges form a chain that ends at a range whose Parent is null.
 */
namespace Selsatia.Service.Configuration.Knx
{
    internal class GroupRange : ImportValue
    {
        public GroupRange(string name, ushort rangeStart, ushort rangeEnd, GroupRange parent)
            : base(name)
        {
            this.RangeStart = rangeStart;
            this.RangeEnd = rangeEnd;
            this.Parent = parent;
        }

        public GroupRange(string name, ushort rangeStart, ushort rangeEnd)
            : this(name, rangeStart, rangeEnd, null)
        {
        }

        /// <summary>
        /// Fixed at construction. XmlGroupAddressReader steps back to this range when a GroupRange
        /// end tag is reached.
        /// </summary>
        public GroupRange Parent { get; private set; }

        public ushort RangeEnd { get; set; }

        public ushort RangeStart { get; set; }
    }
}
