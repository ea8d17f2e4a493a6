namespace Selsatia.Sollemex.Core.Components;

using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Types;

/// <summary>
/// Component model for sub-components. It differs from the base only in which foreign URN
/// associations it declares.
/// </summary>
public class SubComponentModel : ComponentModelBase, ISubComponentModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SubComponentModel"/> class.
    /// </summary>
    /// <param name="idObject">The id object.</param>
    /// <param name="parameterSetsCreator">The parameter sets creator.</param>
    public SubComponentModel(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator)
        : base(idObject, parameterSetsCreator)
    {
        // Declares that a sub-component associates only with entities of the component URN.
        this.ForeignUrnAssociationCollection = new[] { QualifiedName.Components };
    }
}
