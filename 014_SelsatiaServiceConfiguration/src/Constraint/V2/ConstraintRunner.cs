/*
 * Runs several document constraints as one. Before a constraint runs, the document under test is
 * removed from the document set by Id, so no constraint sees the document clashing with itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Constraint.V2
{
    public class ConstraintRunner : IDocumentConstraint
    {
        private readonly IEnumerable<IDocumentConstraint> constraints;

        public ConstraintRunner(params IDocumentConstraint[] constraints)
        {
            // An empty argument list is allowed; the runner then never reports a violation or a
            // resolution.
            if (constraints == null) throw new ArgumentNullException("constraints");
            this.constraints = constraints;
        }

        public bool IsViolated(IEnumerable<IDocument> documents, IDocument document)
        {
            var complementaryDocumentSet = GetComplementaryDocumentSet(documents, document);
            // Select is lazy, so Any stops at the first constraint reporting a violation and later
            // constraints are not evaluated.
            return constraints.Select(c => c.IsViolated(complementaryDocumentSet, document)).Any(ret => ret);
        }

        public bool Resolve(IEnumerable<IDocument> documents, IDocument document)
        {
            var complementaryDocumentSet = GetComplementaryDocumentSet(documents, document);
            // The results are materialised before Any inspects them, so every constraint gets a
            // chance to resolve even after one reports a resolution.
            return constraints.Select(c => c.Resolve(complementaryDocumentSet, document)).ToList().Any(ret => ret);
        }

        private static IEnumerable<IDocument> GetComplementaryDocumentSet(IEnumerable<IDocument> documents, IDocument document)
        {
            // The filter is deferred and runs again each time a constraint enumerates the set. A
            // null document set is passed on as null.
            return documents == null ? null : documents.Where(doc => !doc.Id.Equals(document.Id));
        }
    }
}
