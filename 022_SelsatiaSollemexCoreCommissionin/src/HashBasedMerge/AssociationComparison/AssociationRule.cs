/*
 * Gathers conflicts among the associations GDS has added. For each distinct added association, its
 * Uaid is converted to a QualifiedName and used as the key to look up a violation checker in the
 * Autofac keyed index. Associations with no registered checker are skipped. The others are
 * checked, and the non-null conflicts make up the result, whose NonConflictingButRedundant list is
 * always empty.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Autofac.Features.Indexed;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    internal class AssociationRule : IAssociationRule
    {
        private static readonly TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));
        private readonly IIndex<QualifiedName, IAssociationViolation> associationViolation;
        private readonly Lazy<IAssociationModifications> associationModifictions;

        public AssociationRule(IRuntimeScope scope, IIndex<QualifiedName, IAssociationViolation> associationViolation)
        {
            this.associationViolation = associationViolation;
            this.associationModifictions = new Lazy<IAssociationModifications>(scope.Resolve<IAssociationModifications>);
        }

        public IAssociationRuleResult Execute()
        {
            // The LINQ query is deferred. It runs again each time ConflictingAssociations is
            // enumerated, including through ConflictDetected's Any, so checks and repository
            // lookups repeat on each enumeration. Distinct relies on the equality of the
            // association identities.
            IEnumerable<IAssociationConflict> conflicts = this.associationModifictions.Value.AddedByGds.Distinct().Select(this.GetViolation).Select(violation => violation.Item2?.Check(violation.Item1)).Where(violationResult => violationResult != null);

            return new Result { NonConflictingButRedundant = new IAssociationIdentity[0], ConflictingAssociations = conflicts };
        }

        private static QualifiedName ToQualifiedName(string uaid)
        {
            // The Uaid string is parsed with the TypeConverter registered for QualifiedName, and
            // the returned object is cast to QualifiedName.
            return (QualifiedName)QualifiedNameConverter.ConvertFromString(uaid);
        }

        private Tuple<IAssociationIdentity, IAssociationViolation> GetViolation(IAssociationIdentity arg)
        {
            IAssociationViolation violation = null;
            // When the index is null or has no entry for the name, violation stays null and the
            // association is dropped by the null check in Execute.
            this.associationViolation?.TryGetValue(ToQualifiedName(arg.Uaid), out violation);
            return new Tuple<IAssociationIdentity, IAssociationViolation>(arg, violation);
        }

        private class Result : IAssociationRuleResult
        {
            public bool ConflictDetected => this.ConflictingAssociations.Any();

            public IEnumerable<IAssociationConflict> ConflictingAssociations { get; set; }

            public IEnumerable<IAssociationIdentity> NonConflictingButRedundant { get; set; }
        }
    }
}
