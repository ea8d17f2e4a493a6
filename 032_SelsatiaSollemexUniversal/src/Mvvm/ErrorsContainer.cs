using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    /// <summary>
    /// Validation errors per property name. Every change of a property's errors is reported
    /// through the callback given to the constructor.
    /// </summary>
    public class ErrorsContainer<T>
    {
        private readonly Action<string> raiseErrorsChanged;
        private readonly Dictionary<string, List<T>> validationResults = new Dictionary<string, List<T>>();

        public ErrorsContainer(Action<string> raiseErrorsChanged)
        {
            this.raiseErrorsChanged = raiseErrorsChanged ?? throw new ArgumentNullException(nameof(raiseErrorsChanged));
        }

        public bool HasErrors => validationResults.Count != 0;

        public IEnumerable<T> GetErrors(string propertyName)
        {
            return validationResults.TryGetValue(propertyName ?? string.Empty, out var errors) ? errors : Enumerable.Empty<T>();
        }

        public IEnumerable<T> GetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            return GetErrors(propertyExpression.GetExpressionMemberName());
        }

        public IDictionary<string, List<T>> GetAllErrors()
        {
            return validationResults;
        }

        public void ClearErrors(string propertyName)
        {
            SetErrors(propertyName, Enumerable.Empty<T>());
        }

        public void ClearErrors<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ClearErrors(propertyExpression.GetExpressionMemberName());
        }

        /// <summary>
        /// Replaces the property's errors; an empty list removes them.
        /// </summary>
        public void SetErrors(string propertyName, IEnumerable<T> newValidationResults)
        {
            var name = propertyName ?? string.Empty;
            var errors = newValidationResults?.ToList() ?? new List<T>();
            var hadErrors = validationResults.ContainsKey(name);
            if (errors.Count == 0)
            {
                if (hadErrors)
                {
                    validationResults.Remove(name);
                    raiseErrorsChanged(name);
                }

                return;
            }

            validationResults[name] = errors;
            raiseErrorsChanged(name);
        }

        public void SetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression, IEnumerable<T> newValidationResults)
        {
            SetErrors(propertyExpression.GetExpressionMemberName(), newValidationResults);
        }

        public void SetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression, params T[] newValidationResults)
        {
            SetErrors(propertyExpression.GetExpressionMemberName(), newValidationResults);
        }
    }
}
