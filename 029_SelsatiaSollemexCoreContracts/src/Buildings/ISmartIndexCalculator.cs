/*
 * Computes a string index for a service object that is placed between a predecessor and a
 * successor. The neighbours are given either as positionable items or directly as their smart
 * indexes, one overload for each form.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Universal.Interfaces;
	using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

	public interface ISmartIndexCalculator
    {
        string Execute(IServiceObject serviceObject, IPositionable predecessor, IPositionable successor);
        string Execute(IServiceObject serviceObject, ISmartIndex predecessor, ISmartIndex successor);
    }
}
