/*
 * Defines the four arithmetic operator symbols as string constants, matching the literals
 * BasicArithmetic uses.
 */
namespace LogicModule.Nodes
{
    public static class ArithmeticOperation
    {
        public const string Addition = "+";
        public const string Subtraction = "-";
        public const string Division = "/";
        public const string Multiplication = "*";
    }
}
