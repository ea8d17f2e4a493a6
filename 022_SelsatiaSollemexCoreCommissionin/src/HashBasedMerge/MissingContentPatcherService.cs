/*
 * Copies into one XML element what the other has and it lacks. Missing child elements are inserted
 * after their preceding sibling's counterpart, and missing attributes are added to matching
 * children. Values that already exist in the target are never changed, and only direct children
 * are examined.
 */
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class MissingContentPatcherService : ITemplatePatcherService
    {
        public void AddMissingNodesAndValues(XElement elementWithExtraNodes, XElement elementWithMissingNodes)
        {
            foreach (var sourceChildElement in elementWithExtraNodes.Elements().ToList())
            {
                // Only the first target child with that name is matched.
                var targetElement = elementWithMissingNodes.Element(sourceChildElement.Name);

                if (targetElement == null)
                {
                    var previousNode = sourceChildElement.ElementsBeforeSelf().LastOrDefault();
                    // If the target also lacks the preceding sibling, the null-conditional call
                    // skips the insert and the child is not added. A first child with no
                    // predecessor is appended at the end.
                    if (previousNode != null)
                        elementWithMissingNodes.Element(previousNode.Name)
                            ?.AddAfterSelf(sourceChildElement);
                    else
                        elementWithMissingNodes.Add(sourceChildElement);
                }
                else
                    sourceChildElement.Attributes()
                       .Where(attribute => targetElement.Attribute(attribute.Name) == null)
                       .Foreach(targetElement.Add);
            }
        }
    }
}
