/*
 * Declares a single operation that filters a view model's collection by a text string.
 */
namespace Selsatia.Sollemex.Core.Contracts.AddressInformation
{
    public interface IAddressInformationListViewModel
	{
		void FilterCollection(string filterString);
	}
}
