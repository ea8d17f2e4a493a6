using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
	/// <summary>
	/// Project part stored attached to a Selsatia Expert project when using a KNX based device.
	/// </summary>
	/// <remarks>
	/// Currently holds style of group address used in project.
	/// </remarks>
	public interface IKnxProjectPartModel : IProjectPartModel
	{
		/// <summary>
		/// Currently used style of group address in the project.
		/// </summary>
		GroupAddressStyleEnum GroupAddressStyle { get; set; }
	}
}
