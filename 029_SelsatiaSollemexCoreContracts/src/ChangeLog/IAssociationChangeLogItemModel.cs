using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    ///     Represents the view model for an association related entry
    ///     e.g.
    ///     - Display Name
    ///     - Display Action: Deleted or Added
    ///     Note: Action is NOT used from <see cref="IEntityChangeLogEntry" /> due to rendering and localization problems
    /// </summary>
    public interface IAssociationChangeLogItemModel : IChangeLogItemModel, IServiceObject, INotifyPropertyChanged, INamedEntity
    {
        /// <summary>
        ///     Gets an identifier to compare message structure, e.g. "Assoc_Deleted" or "Entity_Deleted"
        /// </summary>
        string Action { get; }

        /// <summary>
        ///     Location Prefix1
        /// </summary>
        string EntityName1 { get; }

        /// <summary>
        ///     Child Entity Name2
        /// </summary>
        string EntityName2 { get; }

        /// <summary>
        ///     Location-Entity IIdObject Urn or resource identifier
        /// </summary>
        string ResourceName1 { get; }

        /// <summary>
        ///     Child-Entity  resource name
        /// </summary>
        string ResourceName2 { get; }
    }
}
