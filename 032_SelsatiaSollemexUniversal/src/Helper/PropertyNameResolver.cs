/*
 * Gets the name of a property from a lambda expression such as x => x.Name.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Universal.Helper
{
    [Obsolete("use nameof() instead")]
    public class PropertyNameResolver
    {
        public static string GetPropertyName(Expression<Func<object>> memeberExpression)
            => memeberExpression.GetExpressionMemberName();

        public static string GetPropertyName<TPropertySource>(Expression<Func<TPropertySource, object>> expression)
        {
            var unaryMemberExpression = expression.Body;
            MemberExpression memberExpression;
            // A value-type property is wrapped in a Convert node to fit the object return type, so
            // the member is taken from that node's operand.
            if (unaryMemberExpression is UnaryExpression)
                memberExpression = (unaryMemberExpression as UnaryExpression).Operand as MemberExpression;
            else memberExpression                                            = unaryMemberExpression as MemberExpression;

            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo != null) return propertyInfo.Name;

            // A field access also ends here, because its member is a FieldInfo rather than a
            // PropertyInfo.
            throw new ArgumentException("Expression does not contain an Property");
        }
    }
}
