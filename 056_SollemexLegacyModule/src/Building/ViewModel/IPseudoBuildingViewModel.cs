namespace Sollemex.LegacyModule.Building.ViewModel
{
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The pseudo building view model interface.
    /// </summary>
    public interface IPseudoBuildingViewModel : ILocation
    {
        /// <summary>
        /// Gets the smart index.
        /// </summary>
        ISmartIndex SmartIndex { get; }

        /// <summary>
        /// Gets the id object.
        /// </summary>
        IIdObject IdObject { get; }
    }
}
