/*
 * Extension helpers that fetch the top-level sections of an alarm configuration XML tree by XPath.
 * Each path starts with "//", so the search covers the tree the element belongs to rather than
 * only its descendants. The first matching element is returned, or null when none exists.
 */
using System.Xml.Linq;
using System.Xml.XPath;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Extensions
{
    public static class XElementExtensions
    {
        #region region public methods
        public static XElement GetUsersNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/Users");
        }
        public static XElement GetTimeSlotsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/TimeSlots");
        }

        public static XElement GetSecurityAreasNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/SecurityAreas");
        }

        /// <summary>
        /// Translations sit one level deeper than the other sections, under
        /// Configuration/Resources.
        /// </summary>
        public static XElement GetTranslationsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/Resources/Translations");
        }

        public static XElement GetComponentsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/Components");
        }

        public static XElement GetGlobalSettingsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/GlobalSettings");
        }

        public static XElement GetSystemEventsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/SystemEvents");
        }

        public static XElement GetReportingGroupsNode(this XElement xml)
        {
            return xml.XPathSelectElement("//Configuration/ReportingGroups");
        }
        #endregion
    }
}
