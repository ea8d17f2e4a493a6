/*
 * Holds a list of plain slash paths and yields them with the conf prefix that XPath lookups need.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public class XmlPathTable : IXmlPathTable
    {
        public XmlPathTable(IList<string> paths)
        {
            Paths = paths;
        }

        private IList<string> Paths { get; set; }


        public IEnumerable<string> GetPathList()
        {
            return Paths.Select(AddNameSpaces);
        }

        public void Add(string path)
        {
            Paths.Add(path);
        }

        private static string AddNameSpaces(string path)
        {
            // "/Value" becomes "/conf:Value", and "/A/@id" becomes "/conf:A/@id", since attributes
            // take no prefix.
            return path.Replace("/", "/conf:").Replace("conf:@", "@");
        }
    }
}
