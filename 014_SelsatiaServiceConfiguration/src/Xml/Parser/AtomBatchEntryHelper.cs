/*
 * Reads batch instructions from the batch child, in the configuration namespace, of an entry
 * element: its url, operation and undo attributes. Each reader falls back to a default when the
 * element or attribute is absent: null for the URL, Insert for the operation and true for undo. Of
 * the three values, the operation text is the one mapped case-insensitively to a fixed set, and
 * unknown text throws.
 */
using System;
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom.Parser;
using Selsatia.Service.Configuration.EntityContainer.Batch;
using Selsatia.Service.Configuration.Xml.Atom;

namespace Selsatia.Service.Configuration.Xml.Parser
{
    /// <summary>
    /// Class AtomBatchEntryHelper.
    /// </summary>
    public class AtomBatchEntryHelper : AtomEntryHelper, IAtomBatchEntryHelper
    {
        /// <summary>
        /// ConfigurationXmlNamespace description
        /// </summary>
        public static readonly XNamespace ConfigurationXmlNamespace = "http://service.schema.selsatia.de/configuration";

        /// <summary>
        /// GetUrl description
        /// </summary>
        /// <param name="entryDocument">entryDocument description</param>
        /// <returns>GetUrl description</returns>
        public Uri GetUrl(XElement entryDocument)
        {
            if (entryDocument != null)
            {
                XElement batchElement = entryDocument.Element(ConfigurationXmlNamespace + "batch");
                if (batchElement != null)
                {
                    XAttribute urlAttribute = batchElement.Attribute("url");
                    if (urlAttribute != null)
                    {
                        // Both relative and absolute text are accepted, but text that is neither
                        // still throws UriFormatException.
                        return new Uri(urlAttribute.Value, UriKind.RelativeOrAbsolute);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// GetOperation description
        /// </summary>
        /// <param name="entryDocument">entryDocument description</param>
        /// <returns>GetOperation description</returns>
        public BatchOperation GetOperation(XElement entryDocument)
        {
            if (entryDocument != null)
            {
                XElement batchElement = entryDocument.Element(ConfigurationXmlNamespace + "batch");
                if (batchElement != null)
                {
                    XAttribute operationAttribute = batchElement.Attribute("operation");
                    if (operationAttribute != null)
                    {
                        return ConvertToBatchOperation(operationAttribute.Value);
                    }
                }
            }

            // A null entry, a missing batch element and a missing operation attribute all give
            // Insert, so an entry without batch instructions counts as an insert.
            return BatchOperation.Insert;
        }

        /// <summary>
        /// GetUndoable description
        /// </summary>
        /// <param name="entryDocument">entryDocument description</param>
        /// <returns>GetUndoable description</returns>
        public bool GetUndoable(XElement entryDocument)
        {
            // Unlike the other two readers, there is no null check here, so a null entry throws
            // NullReferenceException instead of returning the default.
            XElement batchElement = entryDocument.Element(ConfigurationXmlNamespace + "batch");
            if (batchElement != null)
            {
                XAttribute undoAttribute = batchElement.Attribute("undo");
                if (undoAttribute != null)
                {
                    // Convert.ToBoolean accepts "true" or "false" in any case, with surrounding
                    // whitespace. XML forms such as "1" or "0" throw FormatException.
                    return Convert.ToBoolean(undoAttribute.Value);
                }
            }

            return true;
        }

        private BatchOperation ConvertToBatchOperation(string operation)
        {
            // ToLower uses the current culture. "UPDATE" becomes "update" and maps to Update,
            // while any other text, including an empty attribute, reaches the default branch.
            switch (operation.ToLower())
            {
                case "insert":
                    return BatchOperation.Insert;
                case "update":
                    return BatchOperation.Update;
                case "delete":
                    return BatchOperation.Delete;
                default:
                    // The message carries the original, unlowered text so that the rejected value
                    // can be seen.
                    throw new ArgumentException($"Entry_BatchOperation {operation} can not convert to {typeof(BatchOperation)}");
            }
        }
    }
}
