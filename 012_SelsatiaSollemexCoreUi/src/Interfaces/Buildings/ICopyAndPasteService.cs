/*
 * Pastes serialized service objects under a target object, given a predecessor index, and reports
 * the outcome as a copy-paste result.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface ICopyAndPasteService
    {
        ICopyPasteResult Execute(IEnumerable<ISerializedServiceObject> sources, IServiceObject target, ISmartIndex predecessor);
    }
}
