using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Interface method to refreh the view model datacontext
	/// </summary>
	public interface IRefreshableViewModel
	{
		/// <summary>
		/// Refreshs the view model.
		/// </summary>
		/// <param name="model">The device model.</param>
		void SetNewContext(IServiceObject model);
	}
}
