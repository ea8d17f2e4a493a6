/*
 * Defines a profile element: a typed element whose type is fixed in the constructor, with its own
 * addressing prefix and group, and a parameter list.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class ProfileModel : TypedElementModel, IProfileModel
    {
        public ProfileModel(IIdObject idObject)
            : base(idObject)
        {
            // Fixes the element type to Profile for every instance, so callers never set it.
            Type = Universal.Types.TypedElementTypeEnum.Profile;
            // The list is created once and has no setter, so callers add to this instance rather
            // than replace it.
            Parameters = new GenericParameterModelBaseList();
        }

        public override string AddressingSchemePrefix => "urn:gds:pfe";
        public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Profile;

        public IGenericParameterModelBaseList Parameters { get; }
    }
}
