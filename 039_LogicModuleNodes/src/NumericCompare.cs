/*
 * Compares two double inputs using an operator chosen from a fixed set of symbol strings, and
 * writes the boolean result to a required output. The constructor creates every value object
 * through the context's type service. Execute reads the operator on each call, so a changed
 * parameter takes effect on the next run.
 */
using System;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public class NumericCompare : LogicNodeBase
    {
        public NumericCompare(INodeContext context)
            : base(context)
        {
            // The context is checked before the type service is requested from it.
            context.ThrowIfNull("context");

            ITypeService types = context.GetService<ITypeService>();

            Input1 = types.CreateDouble("NUMBER", "Input1");
            Input2 = types.CreateDouble("NUMBER", "Input2");

            // This order is the list of choices the enum offers, and Equal is also its default.
            string[] enumargs = new string[] {ComparisonOperation.Equal, ComparisonOperation.Less,
                                              ComparisonOperation.LessEqual, ComparisonOperation.Greater,
                                              ComparisonOperation.GreaterEqual};
            Operator = types.CreateEnum("CompareOperator", "Operator", enumargs, ComparisonOperation.Equal);

            Output = types.CreateBool("BINARY", "Output");
        }
        
        [Output(IsRequired = true)]
        public BoolValueObject Output { get; private set; }

        [Input]
        public DoubleValueObject Input1 { get; private set; }

        [Input]
        public DoubleValueObject Input2 { get; private set; }

        [Parameter(IsDefaultShown = true, InitOrder = 1, AsTitle = true)]
        public EnumValueObject Operator { get; private set; }

        public override void Execute()
        {
            switch (Operator.Value)
            {
                case ComparisonOperation.Equal:
                    // Equal calls the IsCloseTo helper with a tolerance of 1e-14 instead of using
                    // ==, while the other cases use exact operators.
                    Output.Value = Input1.Value.IsCloseTo(Input2.Value, 1e-14);
                    break;
                case ComparisonOperation.Less:
                    Output.Value = Input1.Value < Input2.Value;
                    break;
                case ComparisonOperation.LessEqual:
                    Output.Value = Input1.Value <= Input2.Value;
                    break;
                case ComparisonOperation.Greater:
                    Output.Value = Input1.Value > Input2.Value;
                    break;
                case ComparisonOperation.GreaterEqual:
                    Output.Value = Input1.Value >= Input2.Value;
                    break;
                default:
                    // Reached only when Operator holds a string other than the five constants, and
                    // the message includes that string.
                    throw new InvalidOperationException("Invalid Operator: " + Operator.Value);
            }
        }
    }

    /// <summary>
    /// These strings serve both as the enum entries and as the switch labels, so editing one
    /// changes both the stored values and the matching.
    /// </summary>
    public static class ComparisonOperation
    {
        public const string Equal = "==";
        public const string Less = "<";
        public const string LessEqual = "<=";
        public const string Greater = ">";
        public const string GreaterEqual = ">=";   
    }
}
