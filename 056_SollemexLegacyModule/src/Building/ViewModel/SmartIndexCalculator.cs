/*
 * Computes the index an element would get between two neighbours by wrapping it in a new
 * PseudoBuildingViewModel and letting its SmartIndex set a value, leaving the element itself
 * unchanged.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    /// Calculates the smart index of an element based in its position between another two.
    /// </summary>
    public class SmartIndexCalculator : ISmartIndexCalculator
    {
        public string Execute(IServiceObject serviceObject, IPositionable predecessor, IPositionable sucessor)
        {
            var pseudoMovedViewModel = GetPseudoMovedViewModel(serviceObject);
            // Each call works on a fresh index of "1", so repeated calls for the same element do
            // not build on one another.
            pseudoMovedViewModel.SmartIndex.SetNewIndex(predecessor, sucessor);
            return pseudoMovedViewModel.SmartIndex.Value;
        }

        private static PseudoBuildingViewModel GetPseudoMovedViewModel(IServiceObject serviceObject)
        {
            // For a service object that is not an IDynamicModel, "as" yields null and the
            // constructor then fails on GetMember.
            return new PseudoBuildingViewModel(serviceObject as IDynamicModel);
        }
    }
}
