/*
 * Date editor for data points that hands the getter and setter to DateValueEditorBase with
 * DateTime as the .NET type. Its parameters match the factory's creator delegate.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    public class DateDataPointEditor : DateValueEditorBase
    {
        public DateDataPointEditor(IDataPointModel datapoint, Func<object> getValueFunction, Action<object> setValueFunction)
            : base(typeof(DateTime), getValueFunction, setValueFunction)
        {
        }
    }
}
