/*
 * Declares a test on a datapoint XML element that tells whether its parent function was deleted.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.Scenes
{
    internal interface IParentFunctionDeletedIdentifier
    {
        bool ParentFunctionDeleted(XElement datapointElement);
    }
}
