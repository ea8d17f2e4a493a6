using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Result of method Add in <see cref="IComponentHandler"/>
	/// </summary>
	public interface IComponentHandlerResult
	{
		/// <summary>
		/// Gets a value indicating whether this instance has error.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has error; otherwise, <c>false</c>.
		/// </value>
		bool HasError { get; }

		/// <summary>
		/// Gets the error source.
		/// </summary>
		/// <value>
		/// The error source.
		/// </value>
		string ErrorSource { get; }

		/// <summary>
		/// Gets the messages.
		/// </summary>
		/// <value>
		/// The messages.
		/// </value>
		IEnumerable<string> Messages { get; }

		/// <summary>
		/// Gets the automatically generated id.
		/// </summary>
		/// <value>
		/// The automatically generated id.
		/// </value>
		IIdObject ItemId { get; }
	}
}
