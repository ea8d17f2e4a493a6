/*
 * Import value holding a named raw 16-bit group address and an optional parent GroupRange; the
 * two-argument constructor leaves Parent null.
 */
using System;

namespace Selsatia.Service.Configuration.Knx
{
    internal class GroupAddress : ImportValue
    {
        public GroupAddress(String name, UInt16 address, GroupRange parentRange)
            : base(name)
        {
            this.Parent = parentRange;
            this.Address = address;
        }

        public GroupAddress(String name, UInt16 address)
            : this(name, address, null)
        {
        }

        public UInt16 Address { get; set; }

        public GroupRange Parent { get; private set; }
    }
}
