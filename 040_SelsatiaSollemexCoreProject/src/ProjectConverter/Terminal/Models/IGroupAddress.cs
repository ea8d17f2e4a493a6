namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a group address model.
    /// </summary>
    public interface IGroupAddress
    {
        /// <summary>
        /// Gets the action.
        /// </summary>
        string Action { get; }

        /// <summary>
        /// Gets the address.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Gets the address name.
        /// </summary>
        string AddressName { get; }

        /// <summary>
        /// Gets the dpt identifier.
        /// </summary>
        string DptId { get; }

        /// <summary>
        /// Gets the dpt name.
        /// </summary>
        string DptName { get; }
    }
}
