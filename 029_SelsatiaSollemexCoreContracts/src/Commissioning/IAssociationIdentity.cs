/*
 * Identifies an association by its Uaid, linked ids and key; IEquatable lets two identities be
 * compared for equality.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IAssociationIdentity : IEquatable<IAssociationIdentity>
    {
        string Uaid { get; }
        IEnumerable<string> LinkedIds { get; }
        IKey AssociationKey { get; }
    }
}
