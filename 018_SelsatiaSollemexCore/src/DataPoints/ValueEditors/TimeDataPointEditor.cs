/*
 * Time-of-day editor for data points that passes the getter and setter to the core
 * TimeValueEditorBase, with TimeSpan as the .NET type.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using CoreTimeValueEditorBase = Selsatia.Sollemex.Core.Contracts.ValueEditors.TimeValueEditorBase;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    public class TimeDataPointEditor : CoreTimeValueEditorBase
    {
        public TimeDataPointEditor(IDataPointModel datapoint, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(typeof(TimeSpan), getValueFunction, setValueFunction)
        {
            
        }
    }
}
