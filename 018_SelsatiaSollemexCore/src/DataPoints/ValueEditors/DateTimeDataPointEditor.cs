/*
 * Date-and-time editor for data points, built on the core DateTimeValueEditorBase with DateTime as
 * the .NET type.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using CoreDateTimeValueEditorBase = Selsatia.Sollemex.Core.Contracts.ValueEditors.DateTimeValueEditorBase;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    public class DateTimeDataPointEditor : CoreDateTimeValueEditorBase
    {
        public DateTimeDataPointEditor(IDataPointModel datapoint, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(typeof(DateTime), getValueFunction, setValueFunction)
        {
        }

        /// <summary>
        /// The override is empty and does not call the base, so this editor sets no validation
        /// error while the edit text changes.
        /// </summary>
        protected override void ValidateEditDisplayText()
        {
            
        }
    }
}
