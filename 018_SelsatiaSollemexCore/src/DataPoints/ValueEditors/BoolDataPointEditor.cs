/*
 * Boolean editor for data points that passes the getter and setter to BoolValueEditorBase, with
 * bool as the edited .NET type.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;

namespace Selsatia.Sollemex.Core.DataPoints.ValueEditors
{
    public class BoolDataPointEditor : BoolValueEditorBase
    {
        public BoolDataPointEditor(Func<object> getValueFunction, Action<object> setValueFunction)
            : base(typeof(bool), getValueFunction, setValueFunction)
        {
        }
    }
}
