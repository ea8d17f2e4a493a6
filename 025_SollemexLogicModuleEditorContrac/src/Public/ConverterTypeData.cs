/*
 * Pairs the input and output port types of a converter node.
 */
using LogicModule.ObjectModel.TypeSystem;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public class ConverterTypeData
    {
        public IPortType InputType { get; set; }
        public IPortType OutputType { get; set; }
    }
}
