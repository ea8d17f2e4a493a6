/*
 * Wraps a parsed V1 JSON record as a configuration result. Each property reads from and writes to
 * the wrapped record, so setters change that record directly. StateEnum is derived from State on
 * every read. Update always returns true, so the state tracker saves on every V1 state report.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Interfaces;
    using System.Text;
    internal class GdsComponentStateV1 : IConfigurationResultV1
    {
        private IJSonConfigurationResultV1 jsonConfiguration;

        public GdsComponentStateV1(IJSonConfigurationResultV1 jsonConfiguration)
        {
            this.jsonConfiguration = jsonConfiguration;
        }

        /// <summary>
        /// Computed from the current State string each time, so it follows any later change to
        /// State.
        /// </summary>
        public ComponentResultStates? StateEnum => ComponentResultState.From(State);

        public string State
        {
            get
            {
                return jsonConfiguration.State;
            }

            set
            {
                jsonConfiguration.State = value;
            }
        }
        
        public string Timestamp
        {
            get
            {
                return jsonConfiguration.Timestamp;
            }

            set
            {
                jsonConfiguration.Timestamp = value;
            }
        }

        public string SuccessConfigurationId
        {
            get
            {
                return jsonConfiguration.SuccessConfigurationId;
            }
            set
            {
                jsonConfiguration.SuccessConfigurationId = value;
            }
        }

        public string Urn { get => jsonConfiguration.Urn; }

        public bool Update(IConfigurationResult configurationResult)
        {
            if (configurationResult is GdsComponentStateV1 valueGdsComponentState)
            {
                // The wrapper takes over the other result's record instance instead of copying its
                // values. Later edits through either wrapper reach the same record. An argument
                // that is not a GdsComponentStateV1 leaves this object unchanged.
                jsonConfiguration = valueGdsComponentState.jsonConfiguration;
            }

            return true;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // AppendLine adds a line break after the text.
            stringBuilder.AppendLine("GdsComponentState Urn:'" + Urn + "', State:'" + State + "', SuccessConfigurationId:'" + SuccessConfigurationId + "'");
            return stringBuilder.ToString();
        }
    }
}
