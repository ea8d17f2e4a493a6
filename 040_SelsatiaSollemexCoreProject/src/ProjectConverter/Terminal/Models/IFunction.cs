namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal function.
    /// </summary>
    public interface IFunction
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        int? TypeId { get; }

        /// <summary>
        /// Gets the system identifier.
        /// </summary>
        SystemIdEnum? SystemId { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the group.
        /// </summary>
        string Group { get; }

        /// <summary>
        /// Gets the quantity of members.
        /// </summary>
        int? MembersQuantity { get; }

        /// <summary>
        /// Gets the door bell ring type identifier.
        /// </summary>
        int? UsageDoorBell { get; }

        /// <summary>
        /// Gets the fn id.
        /// </summary>
        int? FunctionForId { get; }

        /// <summary>
        /// Gets the product set.
        /// </summary>
        int? ProductSetId { get; }

        /// <summary>
        /// Gets the collection of group addresses.
        /// </summary>
        IEnumerable<IGroupAddress> GroupAddresses { get; }
    }
}
