namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    using Contracts.Models;
    using ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Implementation of <see cref="IVisualizationSettingsModel"/>
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ModuleSettingsModel" />
    /// <seealso cref="Selsatia.Sollemex.Modules.Visualization.Contracts.Models.IVisualizationSettingsModel" />
    public class VisualizationSettingsModel : ModuleSettingsModel, IVisualizationSettingsModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationSettingsModel"/> class.
        /// </summary>
        /// <param name="idObject">The identifier object.</param>
        public VisualizationSettingsModel(IIdObject idObject)
            : base(idObject)
        {
        }

        #endregion
    }
}
