/*
 * Link data transfer object: its ends, self url, uid, association uid and removability.
 */
using System.Collections.Generic;
using Selsatia.BaseSystem.Url;

namespace Selsatia.BaseSystem.Dto.Association
{
    public interface ILink
    {
        IEnumerable<LinkEnd> Ends { get; }
        RestUri SelfUrl { get; }
        string Uid { get; }
        string AssociationUid { get; }
        bool Removable { get; }
    }
}
