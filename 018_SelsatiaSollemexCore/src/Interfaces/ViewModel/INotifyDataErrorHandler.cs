using System;
using System.Collections;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// Keeps errors per property name; the expression overloads turn a property lambda into that
    /// name. Add and remove report changes through raiseErrorsChanged so the owner can raise
    /// ErrorsChanged.
    /// </summary>
    public interface INotifyDataErrorHandler
    {
        /// <summary>
        ///     Gets if some error is present with registered name
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        ///     Gets error count
        /// </summary>
        int ErrorCount { get; }

        /// <summary>
        ///     Gets errors for given lambda expression.
        /// </summary>
        /// <param name="nameExpression">lambda expression which navigates to a property.</param>
        /// <returns>error collection</returns>
        IEnumerable GetErrors(Expression<Func<object>> nameExpression);

        /// <summary>
        /// Same as the expression overload, but takes the property name directly.
        /// </summary>
        IEnumerable GetErrors(string propertyName);

        /// <summary>
        ///     Add the error according to lambda expression in parameter.
        /// </summary>
        /// <param name="nameExpression">Lambda expression (Usually contains navigation to a property)</param>
        /// <param name="error">Error string to report</param>
        /// <param name="isWarning">True adds some example behaviour.</param>
        /// <param name="raiseErrorsChanged">Provide an action if any error was raised and should be passed back. Normally like: Errors => RaiseErrorsChanged(ToPropertyName(lamda))</param>
        void AddError(Expression<Func<object>> nameExpression, string error, bool isWarning,
            Action<string> raiseErrorsChanged);

        /// <summary>
        /// removes the defined error from "LambdaToPropertyName"
        /// </summary>
        /// <param name="nameExpression">Lambda expression (Usually contains navigation to a property)</param>
        /// <param name="error">Error string to remove</param>
        /// <param name="raiseErrorsChanged">Provide an action if any error was raised and should be passed back. Normally like: Errors => RaiseErrorsChanged(ToPropertyName(lamda))</param>
        void RemoveError(Expression<Func<object>> nameExpression, string error, Action<string> raiseErrorsChanged);
    }
}
