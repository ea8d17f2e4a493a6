/*
 * Copies selected parts of one XML element onto another by XPath. CreateNewXml deep-copies the
 * target and runs Transfer on the copy, so the caller's target stays unchanged. Transfer resolves
 * each path in both trees with the configuration namespace manager and, where both trees match,
 * swaps in the source's child elements or its text.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public class XmlContentTransfer : IXmlContentTransfer
    {
        public XElement CreateNewXml(XElement source, XElement target, IXmlPathTable xmlPathTable)
        {
            var result = new XElement(target);
            Transfer(source, result, xmlPathTable);
            return result;
        }

        public XElement Transfer(XElement source, XElement result, IXmlPathTable xmlPathTable)
        {
            return Transfer(source, result, xmlPathTable.GetPathList());
        }

        public XElement Transfer(XElement source, XElement result, IEnumerable<string> paths)
        {
            XmlNamespaceManager manager = XmlNamespace.ConfigurationNameSpaceManager;
            foreach (var path in paths)
            {
                // Only the first match of each path is used; a path missing on either side is
                // skipped without notice.
                var replaceMe = result.XPathSelectElement(path, manager);
                var sourceContent = source.XPathSelectElement(path, manager);
                
                if (replaceMe != null && sourceContent != null)
                {
                    // If either side has child elements, the children are replaced; otherwise only
                    // the text is. For example, source <Value>5</Value> applied to target
                    // <Value>3</Value> leaves the target reading 5.
                    if (replaceMe.HasElements || sourceContent.HasElements)
                    {
                        ReplaceNodeSubTree(replaceMe, sourceContent);
                    }
                    else
                    {
                        ReplaceNodeValue(replaceMe, sourceContent);
                    }
                }
            }

            return result;
        }

        private static void ReplaceNodeValue(XElement replaceMe, XElement sourceContent)
        {
            replaceMe.Value = sourceContent.Value;
        }

        private static void ReplaceNodeSubTree(XElement replaceMe, XElement sourceContent)
        {
            // Only child elements move over, so text and comments under sourceContent are dropped
            // while replaceMe keeps its own attributes. Elements that already have a parent are
            // copied, which leaves the source intact.
            replaceMe.ReplaceNodes(sourceContent.Elements());
        }
    }
}
