/*
 * Creates a save step. The undoable flag is required, the history key defaults to an empty string,
 * and the localization parameters are optional.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ISaveChangesStepFactory
    {
        IStep Create(bool undoable, string historyKey = "", params LocalizationElement[] localizationParams);
    }
}
