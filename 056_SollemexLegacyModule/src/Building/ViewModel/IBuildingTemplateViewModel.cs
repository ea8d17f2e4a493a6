namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System.ComponentModel;
    using System.Runtime.Serialization;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The i building template view model.
    /// </summary>
    public interface IBuildingTemplateViewModel : IDynamicViewModelTemplate, IDragSource, ISerializable, IPositionable, INotifyPropertyChanged, ILocation
    {
        #region Public Properties

        /// <summary>
        ///   Gets the name.
        /// </summary>
        string Name { get; }

        #endregion
    }
}
