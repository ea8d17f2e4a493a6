using System;

using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste
{
	using Exception = System.Exception;
	/// <summary>
	/// ICopyPasteResultFactory.
	/// </summary>
	public interface ICopyPasteResultFactory
	{
		/// <summary>
		/// Creates the failure.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <returns>ICopyPasteResult.</returns>
		ICopyPasteResult CreateFailure(Exception exception = null);

		/// <summary>
		/// Creates the failure.
		/// </summary>
		/// <param name="restrictionResult">The restriction result.</param>
		/// <returns>ICopyPasteResult.</returns>
		ICopyPasteResult CreateFailure(IRestrictionResult restrictionResult);

		/// <summary>
		/// Creates the result.
		/// </summary>
		/// <returns>ICopyPasteResult.</returns>
		ICopyPasteResult CreateResult();

		/// <summary>
		/// Duplicated.
		/// </summary>
		/// <param name="serviceObject">The service object.</param>
		void Duplicated(ConfigurationServiceClient.Contracts.IServiceObject serviceObject);

		/// <summary>
		/// Creates the history element.
		/// </summary>
		/// <returns>IHistoryElement.</returns>
		Contracts.IHistoryElement CreateHistoryElement();
	}
}
