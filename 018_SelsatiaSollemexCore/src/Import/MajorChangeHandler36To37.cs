/*
 * Migration step that leaves the entries and the new project id untouched and always reports Ok
 * with an empty message.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
	/// <inheritdoc cref="IMajorChangeHandler"/>
	public class MajorChangeHandler36To37 : IMajorChangeHandler
	{
		/// <inheritdoc cref="IMajorChangeHandler.Execute"/>
		public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
		{
			return new MajorChangeResult()
			{
				Status = MajorChangeResultStatus.Ok,
				Message = string.Empty
			};
		}
	}
}
