/*
 * Checks a set of objects against a target and returns a restriction result. One overload takes
 * serialized objects, the other live service objects.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste
{
    public interface IRestrictionService
    {
        IRestrictionResult Validate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target);

        IRestrictionResult Validate(IEnumerable<IServiceObject> serviceObjects, IServiceObject target);
    }
}
