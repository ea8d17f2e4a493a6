namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
	/// <summary>
	/// Represents which type of group address is used in the project.
	/// </summary>
	public enum GroupAddressStyleEnum
	{
		/// <summary>
		/// A two level group address, like "0/1234".
		/// </summary>
		TwoLevel,

		/// <summary>
		/// A three level group address, like "0/0/1234".
		/// </summary>
		ThreeLevel,

		/// <summary>
		/// A free group address.
		/// </summary>
		Free
	}
}
