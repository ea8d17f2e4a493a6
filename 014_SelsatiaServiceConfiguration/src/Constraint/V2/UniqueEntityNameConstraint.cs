/*
 * Flags a document whose Name equals another document's Name, using ordinal, case-sensitive string
 * equality. It resolves a clash by renaming the document with an increasing numeric suffix.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Constraint.V2
{
    public class UniqueEntityNameConstraint : DocumentConstraintBase
    {
        public override bool IsViolated(IEnumerable<IDocument> documents, IDocument document)
        {
            return AnyViolations(documents, document.Name);
        }

        public override bool Resolve(IEnumerable<IDocument> documents, IDocument document)
        {
            string name;
            // The document is renamed only when a new name was needed; otherwise its Name stays as
            // it is.
            bool resolved = TryResolveEntityName(documents, document, out name);
            if (resolved)
            {
                document.Name = name;
            }
            return resolved;
        }

        /// <summary>
        /// Example: name "Pump" with others "Pump" and "Pump (2)" tries "Pump (2)", then "Pump
        /// (3)", which is free, and returns true. With no clash the loop never runs and the result
        /// is false.
        /// </summary>
        private static bool TryResolveEntityName(IEnumerable<IDocument> deviceDocuments, IDocument deviceDocument, out string name)
        {
            name = deviceDocument.Name;
            bool resolved = false;
            int count = 2;
            while (AnyViolations(deviceDocuments, name))
            {
                // The suffix is always added to the original name, never to the previous
                // candidate, so the result is never "Pump (2) (3)".
                name = BuildName(deviceDocument.Name, count);
                count++;
                resolved = true;
            }

            return resolved;
        }

        private static string BuildName(string value, int count)
        { 
            return string.Format("{0} ({1})", value, count);    
        }

        private static bool IsEntityNameEqual(IDocument document1, string name)
        {
            // Throws if a compared document's Name is null.
            return document1.Name.Equals(name);
        }

        private static bool AnyViolations(IEnumerable<IDocument> documents, string name)
        {
            return documents.Any(d => IsEntityNameEqual(d, name));
        }
    }
}
