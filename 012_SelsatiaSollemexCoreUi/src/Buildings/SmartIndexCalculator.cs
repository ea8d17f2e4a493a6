/*
 * Computes a smart index for placing an object between two neighbours without changing the object.
 * It wraps the object in a throwaway PseudoBuildingViewModel whose index starts at "1" and lets
 * its SmartIndex set a new value from predecessor and successor. It then returns that value as a
 * string. The two overloads differ only in the neighbour type, positionable items or nullable
 * smart indexes.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Universal.Interfaces;
    using ISmartIndexCalculator = Selsatia.Sollemex.Core.Contracts.Buildings.ISmartIndexCalculator;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    public class SmartIndexCalculator : ISmartIndexCalculator
    {
        public string Execute(IServiceObject serviceObject, IPositionable predecessor, IPositionable successor)
        {
            var pseudoMovedViewModel = GetPseudoMovedViewModel(serviceObject);
            pseudoMovedViewModel.SmartIndex.SetNewIndex(predecessor, successor);

            return pseudoMovedViewModel.SmartIndex.Value;
        }

        public string Execute(IServiceObject serviceObject, ISmartIndex? predecessor, ISmartIndex? successor)
        {
            var pseudoMovedViewModel = GetPseudoMovedViewModel(serviceObject);
            pseudoMovedViewModel.SmartIndex.SetNewIndex(predecessor, successor);

            return pseudoMovedViewModel.SmartIndex.Value;
        }

        private static PseudoBuildingViewModel GetPseudoMovedViewModel(IServiceObject serviceObject)
        {
            // The `as` cast gives null for a service object that is not an ILocationModel. The
            // wrapper is still built, since its constructor only stores the reference.
            return new PseudoBuildingViewModel(serviceObject as ILocationModel);
        }
    }
}
