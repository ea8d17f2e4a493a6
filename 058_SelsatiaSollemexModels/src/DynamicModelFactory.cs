/*
 * Builds DynamicModel instances for an XML entry returned by a service, wiring each one to the
 * event aggregator, template fetcher, registration service, concrete-model availability and object
 * cache that were injected once into the factory. The cache is held lazily and is only resolved
 * when a model is created.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.ServiceModel.Syndication;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Models {
	public class DynamicModelFactory : IDynamicModelFactory {
		private readonly Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator;
		/// <summary>
		/// Read through Value inside Create rather than in the constructor, so the cache instance
		/// is first resolved when the first model is built.
		/// </summary>
		private readonly Lazy<IObjectCacheFacade> repository;
		private readonly IConcreteModelAvailability concreteModelAvailability;
		private readonly ITemplateFetcher templateFetcher;
		private readonly IServiceObjectRegistration serviceObjectRegistration;

		public DynamicModelFactory(Lazy<IObjectCacheFacade> repository, IConcreteModelAvailability concreteModelAvailability, IServiceObjectRegistration serviceObjectRegistration, IEventAggregator eventAggregator, ITemplateFetcher templateFetcher) {
			this.eventAggregator = eventAggregator;
			this.serviceObjectRegistration = serviceObjectRegistration;
			this.templateFetcher = templateFetcher;
			this.concreteModelAvailability = concreteModelAvailability;
			this.repository = repository;
		}

		#region IDynamicModelFactory Members

		/// <summary>
		/// Creates a new dynamic model from the given xml
		/// </summary>
		/// <param name="service">The service connector of the new model</param>
		/// <param name="xml">The xml entry of the new model</param>
		/// <returns>The new created dynamicModel</returns>
		public IServiceObject Create(IServiceConnector service, XElement xml) {
			// The entry is passed both as a syndication item and as raw XML. The base URI comes
			// from the connector and the callback ignores its argument. Each model gets its own
			// new, empty association-link dictionary.
			var model = new Selsatia.Sollemex.Models.DynamicModel(xml.AsSyndicationItem(), xml, service.BaseUri, service, this.repository.Value, ignroed => { }, this.serviceObjectRegistration, new Dictionary<QualifiedName, IUnidirectionalAtomAssociationLink>(), this.concreteModelAvailability, this.templateFetcher, this.eventAggregator);
			return model;
		}

		#endregion
	}
}
