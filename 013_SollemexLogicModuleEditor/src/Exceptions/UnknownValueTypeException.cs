/*
 * Defines an editor error that records a data point type and the value type that could not be
 * handled; it is built without a message.
 */
namespace Sollemex.LogicModule.Editor.Exceptions
{
    using Selsatia.Sollemex.Core.Contracts;

    public class UnknownValueTypeException : LogicEditorException
    {
        public UnknownValueTypeException(string dataPointType, string valueType)
        {
            this.DataPointType = dataPointType;
            this.ValueType = valueType;
        }

        public string DataPointType { get; private set; }

        public string ValueType { get; private set; }
    }
}
