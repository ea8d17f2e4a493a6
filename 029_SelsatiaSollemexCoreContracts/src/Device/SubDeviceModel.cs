using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Sub-device entity whose constraint values fall back to 0 when DeviceConstraints is not set.
    /// </summary>
    public class SubDeviceModel : EntityModelBase, ISubDeviceModel
    {
        private const int DefaultDataPointsPerDevice = 0;

        public SubDeviceModel(IIdObject idObject, Func<IParameterSetsModel> parameterSetsCreator) : base(idObject)
        {
            // Starts as an empty, fixed collection; SetForeignUrn does not change it.
            ForeignUrnAssociationCollection = new QualifiedName[0];
            // The parameter list is created with a null argument and exposed read-only.
            Parameters = new GenericParameterModelBaseList(null);
            ParameterSetsModel = parameterSetsCreator();
        }

        /// <summary>
        /// DeviceConstraints
        /// </summary>
        public IDeviceConstraints DeviceConstraints
        {
            get => Get<IDeviceConstraints>(nameof(DeviceConstraints));
            set => Set(value, nameof(DeviceConstraints));
        }

        /// <summary>
        /// DeviceVersionInformations
        /// </summary>
        public IDeviceVersionInformations DeviceVersionInformation
        {
            get => Get<IDeviceVersionInformations>(nameof(DeviceVersionInformation));
            set => Set(value, nameof(DeviceVersionInformation));
        }

        /// <summary>
        ///     System type of the device
        /// </summary>
        public SystemTypeEnum SystemType { get; set; }

        /// <summary>
        ///     Maximale Datenpunkte
        /// </summary>
        public int MaximumAllowedDataPoints => DeviceConstraints?.DeviceStack.DataPointsPerDevice ?? DefaultDataPointsPerDevice;

        /// <summary>
        ///     Constraint to limit function number in the visuMaster.
        /// </summary>
        /// <remarks>
        ///     In order to find out if a device is visuMaster, the contraints contain a property named: "visualization: functions
        ///     per project".
        ///     It is 5 in BasicSmart, 150 in ConfigurableSmart & Ultimate.
        /// </remarks>
        public int FunctionsPerProjectConstraint => DeviceConstraints?.Visualization.FunctionsPerProject ?? 0;

        /// <summary>
        ///     Used in development environment to enable or disable Mode switcher button.
        /// </summary>
        public bool IsVisuMaster
        {
            get => Get<bool>(nameof(IsVisuMaster));
            set => Set(value, nameof(IsVisuMaster));
        }

        /// <summary>
        ///     Used in development environment to enable or disable ProcessOrientated Smart Features.
        /// </summary>
        public bool IsFeatureMaster
        {
            get => Get<bool>(nameof(IsFeatureMaster));
            set => Set(value, nameof(IsFeatureMaster));
        }

        /// <summary>
        /// List of application Types from enumaration Application Type.
        /// </summary>
        public IEnumerable<ApplicationType> ApplicationTypes { get; set; }

        public string LogicalName
        {
            get => Get<string>(nameof(LogicalName));
            set => Set(value, nameof(LogicalName));
        }

        public ISlotDefinitionsModel SlotDefinitions { get; set; }

        #region Gds Syncronisation

        public string AddressingSchemePrefix => "urn:gds:dev";
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Device;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        public void SetForeignUrn(string urn)
        {
        }

        #endregion

        public IGenericParameterModelBaseList Parameters { get; }

        public IParameterModel GetParameterSetParameter(string parameterSetKey, string parameterId)
        {
            // Returns null if the set key is not found. ParameterSetsModel must itself be set,
            // since it is a settable property that could be replaced with null.
            return ParameterSetsModel[parameterSetKey]?[parameterId];
        }

        public IParameterSetsModel ParameterSetsModel { get; set; }
    }
}
