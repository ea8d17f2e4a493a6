/*
 * A logic node that applies one of four operators, chosen by an enum parameter, to two double
 * inputs and writes the result to Output. Setting the operator to "/" creates two extra outputs,
 * an integer quotient and a remainder; any other operator clears them. Localize turns the generic
 * port keys Input1, Input2 and Output into operator-specific keys such as Dividend or Sum before
 * the resource lookup. Execute computes on each call, and with "/" and a divisor near zero it
 * writes nothing.
 */
using System;
using System.Globalization;
using LogicModule.Nodes.Helpers;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;

namespace LogicModule.Nodes
{
    public class BasicArithmetic : LogicNodeBase
    {
        private readonly ITypeService typeService;

        public BasicArithmetic(INodeContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            typeService = context.GetService<ITypeService>();

            Output = typeService.CreateDouble("NUMBER", "Output");

            Input1 = typeService.CreateDouble("NUMBER", "Input1");
            Input2 = typeService.CreateDouble("NUMBER", "Input2");

            var enumValuesOperators = new [] { "+", "-", "*", "/" };
            Operator = typeService.CreateEnum("ArithmeticOperator", "Operator", enumValuesOperators, "+");
            // IntegerQuotient and Remainder are assigned only in this handler, so they stay null
            // until ValueSet fires.
            Operator.ValueSet += OperatorOnValueSet;
        }

        [Parameter(InitOrder = 1, IsDefaultShown = true, AsTitle = true)]
        public EnumValueObject Operator { get; private set; }

        [Input]
        public DoubleValueObject Input1 { get; private set; }

        [Input]
        public DoubleValueObject Input2 { get; private set; }

        [Output(DisplayOrder = 1, IsRequired = true)]
        public DoubleValueObject Output { get; private set; }

        [Output(IsDefaultShown = false, DisplayOrder = 4)]
        public IntValueObject IntegerQuotient { get; private set; }

        [Output(IsDefaultShown = false, DisplayOrder = 5)]
        public DoubleValueObject Remainder { get; private set; }

        public override string Localize(string language, string key)
        {
            // An unknown language name does not throw here; the lookup then runs with a null
            // culture.
            CultureInfo cultureInfo;
            try
            {
                cultureInfo = CultureInfo.GetCultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
                cultureInfo = null;
            }

            // Keys other than the three port names pass through unchanged; for example "Operator"
            // is looked up as is.
            var localizedKey = key;
            if (key == "Input1")
            {
                switch (Operator.Value)
                {
                    case "+":
                        localizedKey = "Addend1";
                        break;
                    case "-":
                        localizedKey = "Minuend";
                        break;
                    case "*":
                        localizedKey = "Factor1";
                        break;
                    case "/":
                        localizedKey = "Dividend";
                        break;
                    default:
                        throw new InvalidOperationException("Invalid Operator: " + Operator.Value);
                }
            }

            if (key == "Input2")
            {
                switch (Operator.Value)
                {
                    case "+":
                        localizedKey = "Addend2";
                        break;
                    case "-":
                        localizedKey = "Subtrahend";
                        break;
                    case "*":
                        localizedKey = "Factor2";
                        break;
                    case "/":
                        localizedKey = "Divisor";
                        break;
                    default:
                        throw new InvalidOperationException("Invalid Operator: " + Operator.Value);
                }
            }

            if (key == "Output")
            {
                switch (Operator.Value)
                {
                    case "+":
                        localizedKey = "Sum";
                        break;
                    case "-":
                        localizedKey = "Difference";
                        break;
                    case "*":
                        localizedKey = "Product";
                        break;
                    case "/":
                        localizedKey = "Quotient";
                        break;
                    default:
                        throw new InvalidOperationException("Invalid Operator: " + Operator.Value);
                }
            }

            // When the resource has no entry, the mapped key itself is shown, so Input2 under "-"
            // reads "Subtrahend".
            return ResourceManager.GetString(localizedKey, cultureInfo) ?? localizedKey;
        }

        public override void Execute()
        {
            switch (Operator.Value)
            {
                case "+":
                    Output.Value = Input1.Value + Input2.Value;
                    break;
                case "-":
                    Output.Value = Input1.Value - Input2.Value;
                    break;
                case "*":
                    Output.Value = Input1.Value * Input2.Value;
                    break;
                case "/":
                    // A divisor within 1e-14 of zero skips the whole branch, leaving Output,
                    // IntegerQuotient and Remainder at their previous values. For example, 7 / 2
                    // gives Output 3.5, IntegerQuotient 3 and Remainder 1, while -7 / 2 gives
                    // -3.5, -3 and -1. The cast truncates toward zero, and C# % keeps the
                    // dividend's sign.
                    if (!Input2.Value.IsCloseTo(0, 1e-14))
                    {
                        Output.Value = Input1.Value / Input2.Value;
                        IntegerQuotient.Value = (int)(Input1.Value / Input2.Value);
                        Remainder.Value = Input1.Value % Input2.Value;
                    }
                    break;
                default: throw new InvalidOperationException("Invalid Operator: " + Operator.Value);
            }
        }

        /// <summary>
        /// Recreates the division-only outputs on every set to "/" and drops them for any other
        /// operator, so Execute's division branch writes to the objects made here.
        /// </summary>
        private void OperatorOnValueSet(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            if (Operator.Value == "/")
            {
                IntegerQuotient = typeService.CreateInt("INTEGER", "IntegerQuotient");
                Remainder = typeService.CreateDouble("NUMBER", "Remainder");
            }
            else
            {
                IntegerQuotient = null;
                Remainder = null;
            }
        }
    }
}
