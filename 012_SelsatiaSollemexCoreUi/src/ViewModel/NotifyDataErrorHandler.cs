/*
 * Keeps validation messages per property name, as a dictionary of lists, for a view model to
 * expose. Names come as strings or as lambda expressions resolved to member names. Adding or
 * removing a message never duplicates it, drops a property's entry once its list is empty, and
 * then calls the supplied callback with the name so the caller can raise its change event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class NotifyDataErrorHandler : INotifyDataErrorHandler
    {
        /// <summary>
        /// Holds only properties that currently have at least one message.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public bool HasErrors => errors.Count > 0;

        /// <summary>
        /// Counts properties with messages, not messages; two errors on one property give 1.
        /// </summary>
        public int ErrorCount => errors.Count;

        public IEnumerable GetErrors(Expression<Func<object>> nameExpression)
        {
            var name = nameExpression.GetExpressionMemberName();
            return GetErrors(name);
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Unknown or empty names get a new empty list instead of null.
            if (string.IsNullOrEmpty(propertyName) || !errors.ContainsKey(propertyName))
            {
                return new List<string>();
            }

            return errors[propertyName];
        }

        public void AddError(Expression<Func<object>> nameExpression, string error, bool isWarning, Action<string> raiseErrorsChanged)
        {
            var name = nameExpression.GetExpressionMemberName();

            if (!errors.ContainsKey(name))
            {
                errors[name] = new List<string>();
            }

            if (!errors[name].Contains(error))
            {
                if (isWarning)
                {
                    errors[name].Add(error);
                }
                else
                {
                    // Errors go to the front and warnings to the end, so every error is listed
                    // before every warning.
                    errors[name].Insert(0, error);
                }
            }

            // Called even when the message was already present and nothing changed.
            raiseErrorsChanged(name);
        }

        public void RemoveError(Expression<Func<object>> nameExpression, string error, Action<string> raiseErrorsChanged)
        {
            var name = nameExpression.GetExpressionMemberName();

            if (errors.ContainsKey(name) && errors[name].Contains(error))
            {
                errors[name].Remove(error);
                if (errors[name].Count == 0)
                {
                    errors.Remove(name);
                }
            }

            raiseErrorsChanged(name);
        }
    }
}
