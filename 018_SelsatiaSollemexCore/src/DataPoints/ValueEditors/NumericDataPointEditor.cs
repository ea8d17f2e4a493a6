/*
 * Numeric editor for data points whose .NET type is chosen by the caller. Both the displayed unit
 * and the text validation come from the data point itself.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    /// <summary>
    /// Provides editing capabailities for <see cref="IDataPointModel"/> 
    /// </summary>
    public class NumericDataPointEditor : NumericValueEditorBase
    {
        private readonly IDataPointModel datapoint;

        /// <summary>
        /// The unit is read through a delegate, so the base gets the data point's Unit at the
        /// moment it asks, not at construction.
        /// </summary>
        public NumericDataPointEditor(Type dotNetType, IDataPointModel datapoint, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(dotNetType, getValueFunction, setValueFunction, () => datapoint.Unit)
        {
            this.datapoint = datapoint;
        }

        protected override void ValidateEditDisplayText()
        
        {
            if (this.datapoint != null)
            {
                // When a data point is present, the previous error is cleared and replaced by
                // whatever Validate returns for the edit text in the current culture. Without a
                // data point, Error keeps its earlier value.
                this.Error = null;

                this.Error = this.datapoint.Validate(this.EditDisplayText, System.Globalization.CultureInfo.CurrentCulture);   
            }
        }
    }
}
