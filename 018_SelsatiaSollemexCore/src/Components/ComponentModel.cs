/*
 * Top-level component entity: it narrows the base's foreign URN associations to the Components
 * name alone and gives each instance a change id, held in the same Get/Set property store as the
 * base's other string properties.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
    public class ComponentModel : ComponentModelBase, IComponentModel
    {
        /// <summary>
        /// Components associate foreign URNs only under the Components qualified name.
        /// </summary>
        public ComponentModel(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator) : base(idObject, parameterSetsCreator)
        {
            ForeignUrnAssociationCollection = new[] { QualifiedName.Components };
            // A new GUID string per construction, so two instances never start with the same
            // change id.
            ObvobexChangeId = Guid.NewGuid().ToString();
        }

        public string ObvobexChangeId {
            get => Get<string>(nameof(ObvobexChangeId));
            set => Set(value, nameof(ObvobexChangeId));
        }
    }
}
