using System;
using System.Collections;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Error handler to use for viewmodels implementing INotifyDataErrorInfo. Task is to outsource the handling
	/// of property specific errors in the shared viewmodel base class.
	/// </summary>
	public interface INotifyDataErrorHandler
	{
		/// <summary>
		/// Gets a value indicating whether view model has errors.
		/// </summary>
		/// <value><c>true</c> if this instance has errors; otherwise, <c>false</c>.</value>
		bool HasErrors { get; }

		/// <summary>
		/// Gets the number of errors (e.g. to know if errors was there before and now is resolved to an empty string)
		/// </summary>
		/// <value>The error count.</value>
		int ErrorCount { get; }

		/// <summary>
		/// Gets the errors.
		/// </summary>
		/// <param name="nameExpression">The name expression.</param>
		IEnumerable GetErrors(Expression<Func<object>> nameExpression);

		/// <summary>
		/// Gets the errors.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		IEnumerable GetErrors(string propertyName);

		/// <summary>
		/// Adds the error message to the error container.
		/// </summary>
		/// <param name="nameExpression">The name expression.</param>
		/// <param name="error">The error message.</param>
		/// <param name="isWarning">Flag which can be used to determine if it's an warning instead of an error.</param>
		/// <param name="raiseErrorsChanged">The action which raises the errors changed notification.</param>
		void AddError(Expression<Func<object>> nameExpression, string error, bool isWarning, Action<string> raiseErrorsChanged);

		/// <summary>
		/// Removes the error message from the error container.
		/// </summary>
		/// <param name="nameExpression">The name expression.</param>
		void RemoveError(Expression<Func<object>> nameExpression, string error, Action<string> raiseErrorsChanged);
	}
}
