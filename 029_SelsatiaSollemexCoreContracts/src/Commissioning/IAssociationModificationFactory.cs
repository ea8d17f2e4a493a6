namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IAssociationModificationFactory
    {
        /// <summary>
        /// Three-way comparison with the last commissioning snapshot as the common base between the
        /// GDS and OBVOBEX sides.
        /// </summary>
        IAssociationModifications Create(ISnapshot gdsAssociations, ISnapshot lastCommissioningSnapshot, ISnapshot obvobexAssociations);
    }
}
