namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    /// <summary>
    /// Checks the associations the device added against the project's and hands any conflict to the handler.
    /// </summary>
    internal class AssociationConflictService : IAssociationConflictService
    {
        private readonly IAssociationRule associationRule;
        private readonly IAssociationConflictHandler associationConflictHandler;

        public AssociationConflictService(IAssociationRule associationRule, IAssociationConflictHandler associationConflictHandler)
        {
            this.associationRule = associationRule;
            this.associationConflictHandler = associationConflictHandler;
        }

        public void Check()
        {
            var result = this.associationRule.Execute();
            if (result.ConflictDetected)
            {
                this.associationConflictHandler.Execute(result);
            }
        }
    }
}
