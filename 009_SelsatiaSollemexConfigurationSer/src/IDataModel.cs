using System.Collections.Generic;
using System.Xml.Linq;
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Gives access to the service's data model xml. Collections whose qualified name is in
    /// excluding are left out of the child urls.
    /// </summary>
    public interface IDataModel
    {
        /// <summary>
        ///     Gets the current data model xml.
        /// </summary>
        /// <value>The current data model xml.</value>
        XElement CurrentDataModelXml { get; }

        /// <summary>
        ///     Gets all urls of child collections.
        /// </summary>
        /// <value>The child collections.</value>
        IEnumerable<Uri> GetChildrenCollectionUrls(XElement dataModel, Selsatia.Sollemex.Universal.Model.RestUri parentUri, IEnumerable<Selsatia.Sollemex.Universal.Types.QualifiedName> excluding);

        /// <summary>
        ///     Check if an entity already exist in the current model
        /// </summary>
        bool ExistInCurrent(string entityUri);
    }
}
