/*
 * Provides shared XNamespace values for building XML, plus one XmlNamespaceManager that maps the
 * prefix "conf" to Configuration for XPath queries.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class XmlNamespace
    {
        private const string XPathNamespace = "conf";

        public static XNamespace XsiNamespace { get; } = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

        public static XNamespace Atom { get; } = XNamespace.Get("http://www.w3.org/2005/Atom");

        public static XNamespace Configuration { get; } = XNamespace.Get("http://service.schema.selsatia.de/configuration");

        public static XNamespace Licenses { get; } = XNamespace.Get("http://www.licensing.example");

        /// <summary>
        /// Lazy delays creation until the first read, by which time Configuration is set. By
        /// default only one manager is built across threads. Every caller shares it, so a namespace
        /// added to it is visible everywhere.
        /// </summary>
        private static readonly Lazy<XmlNamespaceManager> NameSpaceManager = new Lazy<XmlNamespaceManager>(CreateConfigurationNameSpaceManager);

        public static XmlNamespaceManager ConfigurationNameSpaceManager => NameSpaceManager.Value;

        private static XmlNamespaceManager CreateConfigurationNameSpaceManager()
        {
            XmlNamespaceManager result = new XmlNamespaceManager(new NameTable());
            result.AddNamespace(XPathNamespace, Configuration.NamespaceName);
            return result;
        }
    }
}
