/*
 * Builds an XML feed from a queue of pending changes, together with a history key, an undoable
 * flag and localization elements.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IBatchFactory
    {
        XElement CreateFeed(string historyKey, bool undoable, IBatchItemQueue changes, LocalizationElement[] localizationElements);
    }
}
