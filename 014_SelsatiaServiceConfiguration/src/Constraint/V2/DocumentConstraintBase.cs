/*
 * No-op constraint: by default it reports no violation and resolves nothing, so subclasses
 * override only what they need.
 */
using System.Collections.Generic;
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Constraint.V2
{
    public class DocumentConstraintBase : IDocumentConstraint
    {
        public virtual bool IsViolated(IEnumerable<IDocument> documents, IDocument document)
        {
            return false;
        }

        public virtual bool Resolve(IEnumerable<IDocument> documents, IDocument document)
        {
            return false;
        }
    }
}
