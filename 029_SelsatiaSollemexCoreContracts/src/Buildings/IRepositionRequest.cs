/*
 * Reorder operation for a named entity that reports whether it has an unsaved change and executes
 * with a new smart index against a repository. The generic form also exposes the serialized
 * object, covariantly.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IRepositionRequest
	{
		bool HasUnsavedChange { get; }

		string ReorderedEntityName { get; }

		void Execute(ISmartIndex newIndex, IRepository repository);
	}

	public interface IRepositionRequest<out T> : IRepositionRequest
	{
		T SerializedServiceObject { get; }
	}
}
