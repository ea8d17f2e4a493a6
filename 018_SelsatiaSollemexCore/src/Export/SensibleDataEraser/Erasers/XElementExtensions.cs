/*
 * Overwrites the text of one child element of an XML node; when the element is absent it logs at
 * debug level instead of throwing.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.Xml.Linq;

    using Universal.Logging;

    using ILog = log4net.ILog;

    internal static class XElementExtensions
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(XElementExtensions));

        /// <summary>
        /// Looks the name up in Constants.SelsatiaNamespace, and only the first direct child with
        /// that name changes. A null newValue empties the element, and setting Value replaces any
        /// nested content.
        /// </summary>
        public static void PatchXmlNode(this XElement xml, string nodeName, string newValue = null)
        {
            var element = xml.Element(Constants.SelsatiaNamespace + nodeName);
            if (element is not null)
            {
                element.Value = newValue ?? string.Empty;
            }
            else
            {
                Log.Debug($"Failed to find '{Constants.SelsatiaNamespace + nodeName}' in '{xml.Name}'.");
            }
        }

        /// <summary>
        /// Works like PatchXmlNode but matches a child name that has no namespace.
        /// </summary>
        public static void PatchXmlNodeWithoutNamespace(this XElement xml, string nodeName, string newValue = null)
        {
            var element = xml.Element(nodeName);
            if (element is not null)
            {
                element.Value = newValue ?? string.Empty;
            }
            else
            {
                Log.Debug($"Failed to find '{nodeName}' in '{xml.Name}'.");
            }
        }
    }
}
