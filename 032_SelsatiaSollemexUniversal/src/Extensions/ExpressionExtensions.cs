using System.Linq.Expressions;

namespace  Selsatia.Sollemex.Universal.Extensions
{
    /// <summary>
    /// Provide Extensions for Expression.
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Returns the name of the member from the value of the  specified expression.
        /// </summary>
        /// <typeparam name="T">Type of the expression value.</typeparam>
        /// <param name="property">the expression from which to get the name.</param>
        public static string GetExpressionMemberName<T>(this Expression<System.Func<T>> property)
        {
            // The cast selects the private LambdaExpression overload instead of recursing into
            // this one.
            return GetExpressionMemberName((LambdaExpression)property);
        }

        /// <summary>
        /// Returns the name of the member from the value of the  specified expression.
        /// </summary>
        /// <typeparam name="T">Type of the expression value.</typeparam>
        /// <typeparam name="T2">Type of another expression value.</typeparam>
        /// <param name="property">the expression from which to get the name.</param>
        public static string GetExpressionMemberName<T, T2>(this Expression<System.Func<T, T2>> property)
        {
            return GetExpressionMemberName((LambdaExpression)property);
        }

        private static string GetExpressionMemberName(LambdaExpression lambda = null)
        {
            // Gives null when the body is not a member access, such as a method call. For x =>
            // x.A.B the outermost member, "B", is returned.
            return GetExpressionMember(lambda)?.Member.Name;
        }

        private static MemberExpression GetExpressionMember(LambdaExpression lambda = null)
        {
            // A value-type member used as object is wrapped in a Convert node, as in () => count
            // for a Func<object>. The member sits in its operand.
            if (lambda?.Body is UnaryExpression body1)
            {
                if (body1.Operand is MemberExpression memberExpressionFromUnaryExpression)
                {
                    return memberExpressionFromUnaryExpression;
                }
            }
            if (!(lambda?.Body is MemberExpression memberExpression))
            {
                return null;
            }

            return memberExpression;
        }
    }
}
