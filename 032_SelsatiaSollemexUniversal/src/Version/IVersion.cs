namespace Selsatia.Sollemex.Universal.Version
{
	/// <summary>
	/// Only Major and Minor are exposed, although Version keeps a third part in its text.
	/// </summary>
	public interface IVersion
	{
		/// <summary>
		/// Gets the major.
		/// </summary>
		int Major { get; }

		/// <summary>
		/// Gets the minor.
		/// </summary>
		int Minor { get; }

		/// <summary>
		/// Converts the version to a string.
		/// </summary>
		/// <returns>
		/// A string containing the version.
		/// </returns>            
		string ToString();
	}
}
