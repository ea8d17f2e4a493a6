/*
 * Declares a serializable, equatable identifier exposing a URI, an id, a hash code and parent
 * lookups.
 */
namespace Selsatia.Sollemex.Universal.Interfaces
{
	using System;
	using System.Runtime.Serialization;

	public interface IIdObject : ISerializable, IEquatable<IIdObject>
	{
		Uri Uri { get; }

		string Id { get; }

		int HashCode { get; }

		string GetProjectId();

		bool Equals(object right);

		string ProjectUri();

		string PageUri();

		string GetParentId();
	}
}
