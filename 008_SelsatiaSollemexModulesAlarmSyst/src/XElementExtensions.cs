namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>
    /// Extension methods for <see cref="XElement"/> objects.
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// Gets the xml nodes for the Users.
        /// </summary>
        /// <param name="xml">The xml document to find the users node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetUsersNode(this XElement xml)
        {
            // The leading "//" searches the whole tree, so the method works whether it is called
            // on the root or on any element of the same document; when several Configuration
            // elements exist, only the first match is returned.
            return xml.XPathSelectElement("//Configuration/Users");
        }

        /// <summary>
        /// Gets the xml nodes for the TimeSlots.
        /// </summary>
        /// <param name="xml">The xml document to find the TimeSlots node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetTimeSlotsNode(this XElement xml)
        {
            // Returns null when the element is missing, so callers must check before reading
            // children.
            return xml.XPathSelectElement("//Configuration/TimeSlots");
        }

        /// <summary>
        /// Gets the xml nodes for the SecurityAreas.
        /// </summary>
        /// <param name="xml">The xml document to find the SecurityAreas node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetSecurityAreasNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/SecurityAreas");
        }

        /// <summary>
        /// Gets the xml nodes for translations.
        /// </summary>
        /// <param name="xml">The xml document to find the translations node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetTranslationsNode(this XElement xml)
        {
            // Translations sit one level deeper, under Resources, unlike the other sections, which
            // hang directly under Configuration.
            return xml.XPathSelectElement("//Configuration/Resources/Translations");
        }

        /// <summary>
        /// Gets the xml nodes for Components.
        /// </summary>
        /// <param name="xml">The xml document to find the components in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetComponentsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/Components");
        }

        /// <summary>
        /// Gets the xml nodes for the GlobalSettings node.
        /// </summary>
        /// <param name="xml">The xml document to find the global settings node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetGlobalSettingsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/GlobalSettings");
        }

        /// <summary>
        /// Gets the xml nodes for SystemEvents node.
        /// </summary>
        /// <param name="xml">The xml document to find the system events node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetSystemEventsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/SystemEvents");
        }

        /// <summary>
        /// Gets the xml nodes for ReportingGroups node.
        /// </summary>
        /// <param name="xml">The xml document to find the reporting groups node in.</param>
        /// <returns>
        /// Returns the first node found or null if no node was found.
        /// </returns>
        public static XElement GetReportingGroupsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/ReportingGroups");
        }

    }
}
