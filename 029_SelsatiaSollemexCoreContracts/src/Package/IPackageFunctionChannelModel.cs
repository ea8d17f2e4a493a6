using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a package function channel model.
    /// </summary>
    public interface IPackageFunctionChannelModel : IPackageChannelModel
    {
        /// <summary>
        /// Gets the parent package function model.
        /// </summary>
        /// <value>
        /// The parent package function model.
        /// </value>
        IPackageFunctionModel ParentFunctionModel { get; }
        /// <summary>
        /// Gets the localized full name.
        /// </summary>
        /// <value>
        /// The full name.
        /// </value>
        string FullName { get; }

        /// <summary>
        /// Gets the trade.
        /// </summary>
        /// <value>
        /// The trade.
        /// </value>
        string Trade { get; }

        /// <summary>
        /// Gets the type of the assignment.
        /// </summary>
        /// <value>
        /// The type of the assignment.
        /// </value>
        DataAssignmentType AssignmentType { get; }

        /// <summary>
        /// Gets the assignment header.
        /// </summary>
        /// <value>
        /// The assignment header.
        /// </value>
        string AssignmentHeader { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is user restricted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user restricted; otherwise, <c>false</c>.
        /// </value>
        bool UserRestricted { get; }

        /// <summary>
        /// Gets the function context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        FunctionContextType Context { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        string Id { get; }

        /// <summary>
        /// Gets the group.
        /// </summary>
        /// <value>
        /// The group
        /// </value>
        string Group { get; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        string GroupName { get; }

        /// <summary>
        /// Get the Ids of supported channels for this function.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> SupportedChannels { get; }
    }
}
