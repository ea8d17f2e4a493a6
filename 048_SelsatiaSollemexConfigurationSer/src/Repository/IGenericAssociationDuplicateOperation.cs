namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    using Contracts;

    /// <summary>
    /// Duplicate support links on copy.
    /// </summary>
    internal interface IGenericAssociationDuplicateOperation
    {
        /// <summary>
        /// Duplizieren von Associations.
        /// </summary>
        /// <param name="duplicateMe">Eine Association vom Duplikat.</param>
        /// <param name="newInstance">Die neue Instanz.</param>
        /// <param name="target">Die neue Instanz wird in Target positioniert.</param>
        /// <returns>AssociationLink.</returns>
        IAssociationLink Execute(IAssociationLink duplicateMe, IServiceObject newInstance, IServiceObject target);
    }
}
