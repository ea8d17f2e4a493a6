/*
 * Adds a device to the currently opened project. The device info is serialized to XML and posted
 * through the selected service to the API URI of the project's device collection. The response is
 * then handed to the object cache for processing.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Models.Operations {
	public class DeviceCreateOperation : IDeviceCreateOperation {
		private readonly ICurrentProjectProvider projectProvider;
		private readonly ICurrentSelectedServiceProvider currentSelectedServiceProvider;
		private readonly IObjectCacheFacade objectCache;
		private readonly IDeviceSerializer deviceSerializer;

		/// <summary>
		/// The cache arrives as IObjectCache but is kept through IObjectCacheFacade, which is all
		/// Execute needs.
		/// </summary>
		public DeviceCreateOperation(ICurrentSelectedServiceProvider serviceProvider, ICurrentProjectProvider projectProvider, IObjectCache objectCache, IDeviceSerializer deviceSerializer) {
			this.currentSelectedServiceProvider = serviceProvider;
			this.objectCache = objectCache;
			this.projectProvider = projectProvider;
			this.deviceSerializer = deviceSerializer;
		}

		#region IDeviceCreateOperation members

		public void Execute(IDeviceInfo deviceInfo) {
			var currentProject = projectProvider.GetCurrentOpenedProject() as IDynamicModel;
			// Single throws unless the project exposes exactly one device-collection child.
			var devicesCollection = currentProject.GetChildCollection(EntityType.DeviceCollection).Single() as IDynamicModel;
			var targetUri = devicesCollection.GetUri(EntityType.DeviceCollectionApi);
			var xml = this.deviceSerializer.Execute(deviceInfo);
			// The request goes to the collection's API URI, not to the collection's own URI, and
			// the XML is built before the service is called.
			var serviceResponse = currentSelectedServiceProvider.Create(targetUri, xml);
			this.objectCache.ExecuteServiceRequest(serviceResponse);
		}
		#endregion
	}
}
