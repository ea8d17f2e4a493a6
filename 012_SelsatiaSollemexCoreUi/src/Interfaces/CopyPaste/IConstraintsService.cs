using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste
{
	/// <summary>
	/// Defines methods for constrains on an <see cref="IServiceObject"/>
	/// </summary>
	public interface IConstraintsService
	{
		/// <summary>
		/// Evaluates the specified sources against the <paramref name="target"/>.
		/// </summary>
		/// <param name="sources">The sources.</param>
		/// <param name="target">The target.</param>
		/// <returns><see cref="IRestrictionResult"/> if any constraint was violated. Null otherwise.</returns>
		IRestrictionResult Evaluate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target);
	}
}
