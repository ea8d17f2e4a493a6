namespace Sollemex.LegacyModule.Building.ViewModel
{
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// The i smart index calculator.
    /// </summary>
    public interface ISmartIndexCalculator
    {
        /// <summary>
        /// Returns a string index for serviceObject positioned between predecessor and sucessor.
        /// </summary>
        string Execute(IServiceObject serviceObject, IPositionable predecessor, IPositionable sucessor);
    }
}
