/*
 * Device model visitor that, after a model is created, copies the product information from its
 * source device info onto the model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Visitors;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Model.Visitors
{
	public class ProductInformationDeviceModelVisitor : IDeviceModelVisitor
	{
		public void AfterCreate( IDeviceModel model, IDeviceInfo source )
		{
			model.ProductInformation = source.ProductInformation;
		}
	}
}
