/*
 * String editor for data points that checks the typed text against the data point's own Validate
 * rule.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    /// <summary>
    /// Provides editing capabailities for <see cref="IDataPointModel"/> 
    /// </summary>
    public class StringDataPointEditor : StringValueEditorBase
    {
        private readonly IDataPointModel datapoint;

        public StringDataPointEditor(IDataPointModel datapoint, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(typeof(string), getValueFunction, setValueFunction)
        {
            this.datapoint = datapoint;
        }

        protected override void ValidateEditDisplayText()

        {
            // With no data point, as when the factory builds this editor for a null model, no
            // validation runs and Error is not touched.
            if (this.datapoint != null)
            {
                this.Error = null;

                // The current culture is passed so the data point validates the text as the user
                // typed it.
                this.Error = this.datapoint.Validate(this.EditDisplayText, System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }
}
