/*
 * Base for erasers that edit the XML entries of a zip archive. CanErase selects the entries, and
 * Execute opens one as an XElement and hands it to the subclass's InternalExecute.
 */
namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    using Export.SensibleDataEraser.Interfaces;

    internal abstract class XmlContentEraserBase : IEraser
    {
        protected abstract Regex Match { get; }

        public bool CanErase(string fullFileName)
        {
            var extension = Path.GetExtension(fullFileName);
            // The extension test is case-sensitive, so ".XML" fails. The subclass's Match regex is
            // applied to the full file name, not just the file part.
            return extension == ".xml" && Match.IsMatch(fullFileName);
        }

        public void Execute(IZipArchiveEntry copiedEntry)
        {
            var xml = copiedEntry.Open();
            InternalExecute(xml);
        }

        protected abstract void InternalExecute(XElement xml);

        /// <summary>
        /// An eraser of personal data; the entries it matches are set by the subclass.
        /// </summary>
        internal abstract class XmlPersonalDataEraser : XmlContentEraserBase
        {
        }
    }
}
