namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using System.Xml.Linq;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Model;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines a change model item parser
    /// </summary>
    public interface IChangeLogItemParser
    {
        /// <summary>
        /// Gets the type of the change model item sub.
        /// </summary>
        /// <value>
        /// The type of the change model item sub.
        /// </value>
        string SubType { get; }

        /// <summary>
        /// Determines whether this instance can create the specified type.
        /// </summary>
        /// <param name="subType">The change model item sub type.</param>
        /// <returns>
        ///   <c>true</c> if this instance can create the specified change model item sub type; otherwise, <c>false</c>.
        /// </returns>
        bool CanCreate(string subType);

        /// <summary>
        /// Creates a change log item model.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="change">The change.</param>
        /// <returns>The change log item model defined by the received id and change.</returns>
        IChangeLogItemModel Create(IdObject id, XElement change);
    }
}
