/*
 * Declares a public cleanup of one channel entry that returns a boolean outcome.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.Scenes
{
    public interface ISceneChannelCleanupService
    {
        bool Clean(IXmlEntry channel);
    }
}
