/*
 * Declares a rule that checks one document against a set of documents and can try to resolve a
 * violation.
 */
using System.Collections.Generic;
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Constraint.V2
{
    public interface IDocumentConstraint
    {
        bool IsViolated(IEnumerable<IDocument> documents, IDocument document);
        bool Resolve(IEnumerable<IDocument> documents, IDocument document);
    }
}
