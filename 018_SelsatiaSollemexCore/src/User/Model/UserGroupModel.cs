/*
 * Holds a user group entity with its role and logical name, plus fixed addressing values that put
 * it under the undefined prefix in the user pre-separator group.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.User.Model
{
    public class UserGroupModel : EntityModelBase, IUserGroupModel
    {
        public UserGroupModel(IIdObject idObject) : base(idObject)
        {
            // Starting with an empty array rather than null lets callers enumerate foreign URN
            // associations without a null check.
            ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        public UserRole Role { get; set; }

        public string LogicalName { get; set; }
        public string AddressingSchemePrefix => EntityAddressingSchemeConstants.UndefinedPrefix;
        public Contracts.AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => Contracts.AddressingSchemePreSeparatorGroup.User;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; private set; }

        public void SetForeignUrn(string urn)
        {
            //Not in use since this entity does not have foreign urns.
        }
    }
}
