/*
 * Selects an item given by its IIdObject.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface ISelectable
    {
        void SelectById(IIdObject itemToSelect);
    }
}
