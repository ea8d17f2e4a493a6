namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    /// <summary>
    /// Lets the user decide which side's associations win: with the device data kept, the project's conflicting
    /// associations go; with the project data kept, the device's. A cancel changes nothing here; the merge stops later.
    /// </summary>
    internal class AssociationConflictHandler : IAssociationConflictHandler
    {
        private readonly IDecisionController decisionController;
        private readonly IKeepObvobexAssociationsHandler keepObvobexAssociationsHandler;
        private readonly IKeepGdsAssociationsHandler keepGdsAssociationsHandler;

        public AssociationConflictHandler(IDecisionController decisionController, IKeepObvobexAssociationsHandler keepObvobexAssociationsHandler, IKeepGdsAssociationsHandler keepGdsAssociationsHandler)
        {
            this.decisionController = decisionController;
            this.keepObvobexAssociationsHandler = keepObvobexAssociationsHandler;
            this.keepGdsAssociationsHandler = keepGdsAssociationsHandler;
        }

        public void Execute(IAssociationRuleResult resultConflictingAssociations)
        {
            var conflicts = resultConflictingAssociations.ConflictingAssociations.ToList();
            switch (this.decisionController.GetUserDecision())
            {
                case UserDecision.KeepDevice:
                    this.keepGdsAssociationsHandler.Execute(conflicts.Select(conflict => conflict.ObvobexAssociation));
                    break;
                case UserDecision.KeepObvobex:
                    this.keepObvobexAssociationsHandler.Execute(conflicts.Select(conflict => conflict.GdsAssociation));
                    break;
            }
        }
    }
}
