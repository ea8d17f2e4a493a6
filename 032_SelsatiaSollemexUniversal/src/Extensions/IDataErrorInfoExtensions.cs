using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Extensions
{
    /// <summary>
    ///     Provides extension methods to validate an <see cref="IDataErrorInfo" />
    /// </summary>
    public static class IDataErrorInfoExtensions
    {
        /// <summary>
        ///     Validates the specified IDataErrorInfo
        /// </summary>
        /// <typeparam name="T">The value type of the property specified in the expression.</typeparam>
        /// <param name="source">The source objects that contains the property validation logic.</param>
        /// <param name="propertyExpression">An expression that represents the property being evaluated for errors.</param>
        /// <returns>An error message as string or <c>null</c> if no errors were found.</returns>
        public static string DoValidation<T>(this IDataErrorInfo source, Expression<Func<T>> propertyExpression)
        {
            // The expression must be a plain property access; () => Name gives "Name". The
            // IDataErrorInfo indexer then runs that property's validation.
            var propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            // Null or an empty string from the indexer means the property is valid.
            return source[propertyName];
        }
    }
}
