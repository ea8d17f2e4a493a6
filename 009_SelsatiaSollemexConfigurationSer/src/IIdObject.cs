/*
 * Id and URI contract for service objects. It exposes the REST URI as an object and as a string,
 * along with the plain id and a hash code. It also offers parent, project and collection queries
 * and a helper that creates a new URI with a new id.
 */
using System;
using System.Collections.Generic; using System.Linq;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    using Selsatia.Sollemex.Universal.Model;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Provides Uri/Id functions for IServiceObject
    /// </summary>
    public interface IIdObject : ISerializable, IEquatable<IIdObject>
    {
        RestUri Uri { get; }

        string UriString { get; }

        string Id { get; }

        /// <summary>
        /// Exposed as a property next to the equality members.
        /// </summary>
        int HashCode { get; }

        string GetProjectId();

        /// <summary>
        /// Redeclared so that object equality is part of this contract as well as IEquatable's
        /// typed Equals.
        /// </summary>
        bool Equals(object right);

        string GetParentId();

        IIdObject GetParentIdObject();

        string CreateNewUriWithNewId();

        string GetQualifiedNameOfParentCollection();

        bool HasParent(IIdObject parentId);

        bool IsParentWithoutProject(IIdObject childId);

        string GetParentCollection();

        bool IsChildOf(QualifiedName parentQualifiedName);
    }
}
