using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Operations;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    /// <summary>
    /// Triggers <see cref="ISensorGroupingService"/> to update the grouped sensor channel. 
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Modules.Visualization.Contracts.Operations.IAdditionalFunctionDeletedOperation" />
    public class AdditionalFunctionDeletedSensorVisualizationOperation : IAdditionalFunctionDeletedOperation
    {
        /// <summary>
        /// Both dependencies come in through the constructor and are never replaced afterwards.
        /// </summary>
        private readonly ISensorGroupingService sensorGroupingService;
        private readonly IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalFunctionDeletedSensorVisualizationOperation"/> class.
        /// </summary>
        /// <param name="sensorGroupingService">The sensor grouping service.</param>
        /// <param name="obvobexSensorVisualizationParameterReadOnlyInvestigator">The obvobex sensor visualization parameter read only investigator.</param>
        public AdditionalFunctionDeletedSensorVisualizationOperation(ISensorGroupingService sensorGroupingService,
            IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator)
        {
            this.sensorGroupingService = sensorGroupingService;
            this.obvobexSensorVisualizationParameterReadOnlyInvestigator = obvobexSensorVisualizationParameterReadOnlyInvestigator;
        }

        /// <summary>
        /// Determines whether this instance can execute for the specified <see cref="model" />.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="repository">The repository.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute(IFunctionModel model, IRepository repository)
        {
            // A missing result or a null Value counts as not a sensor representation, so the
            // operation is skipped rather than failing.
            return obvobexSensorVisualizationParameterReadOnlyInvestigator.GetIsSensorRepresentation(model)?.Value ?? false;
        }

        /// <summary>
        /// Executes for the specified <see cref="model" />.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="repository">The repository.</param>
        public void Execute(IFunctionModel model, IRepository repository)
        {
            // Runs only after CanExecute returned true; the grouping channels are deactivated
            // instead of deleted, using the same repository the deletion works on.
            sensorGroupingService.DeactivateGroupingChannels(model, repository);
        }
    }
}
