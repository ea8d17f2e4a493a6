using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.ServiceModel.Syndication;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Soap;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Models.Exceptions;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Extensions;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Models {
	/// <summary>
	/// Observable list of service objects for one category, filled from an Atom feed through the
	/// object cache. Create and Delete serialize on a private lock; CreateWithOperation and
	/// Duplicate do not take it.
	/// </summary>
	public class DynamicModelCollection: ObservableCollection<IServiceObject>, IDynamicModelCollection {
		private readonly object collectionLock = new object();
		private readonly SyndicationFeed feed;
		private readonly IIdObject id;
		private readonly EntityType category;
		private readonly Uri sourceUri;
		private readonly Uri baseUri;
		private readonly IServiceConnector service;
		private readonly AtomModel atomModel;
		private readonly IObjectCacheFacade objectCache;
		private readonly ITemplateFetcher templateFetcher;
		private readonly IServiceObjectRegistration serviceObjectRegistration;
		private readonly IEventAggregator eventAggregator;
		public DynamicModelCollection(EntityType category, Uri sourceUri, Uri baseUri, SyndicationFeed feed, IServiceConnector service, AtomModel atomModel, IObjectCacheFacade objectCache, IEventAggregator eventAggregator, ITemplateFetcher templateFetcher, IServiceObjectRegistration serviceObjectRegistration) {
			this.eventAggregator = eventAggregator;
			this.templateFetcher = templateFetcher;
			this.serviceObjectRegistration = serviceObjectRegistration;

			// Only objectCache is checked for null; a null atomModel instead fails on the next
			// line with a NullReferenceException.
			if (objectCache == null) {
				throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "objectCache"));
			}

			this.id = new IdObject(sourceUri, atomModel.Id);
			this.objectCache = objectCache;
			this.category = category;
			this.sourceUri = sourceUri; 
			this.baseUri = baseUri;
			this.service = service;
			this.feed = feed;
			this.atomModel = atomModel;

			// Subscription and registration happen before the collection is filled, so the
			// collection can answer listening requests while it is still empty.
			this.SubscribeToEventAggregator();
			this.serviceObjectRegistration.RegisterCollection(sourceUri);
			// Fills the collection last, once every field it reads has been assigned.
			this.InitiateCollection();
		}

		#region IDynamicModelCollection Members
		/// <summary>
		/// Gets the Id model
		/// </summary>
		public IIdObject Id {
			get { return this.id; }
		}

		/// <summary>
		/// Gets the URI to this model
		/// </summary>
		public Uri SourceUri {
			get { return this.sourceUri; }
		}

		/// <summary>
		/// Gets the EntityType of the category
		/// </summary>
		public EntityType Category {
			get { return this.category; }
		}

		/// <summary>
		/// Gets the BaseUri
		/// </summary>
		public Uri BaseUri {
			get {
				return this.baseUri;
			}
		}

		public string AtomId {
			get {
				return this.AtomModel.Id;
			}
		}
		#endregion

		#region IDynamicModelCollection Members


		/// <summary>
		/// Gets the AtomModel
		/// </summary>
		public AtomModel AtomModel {
			get {
				return this.atomModel;
			}
		}

		/// <summary>
		/// Gets the sourceUri
		/// </summary>
		public Uri Uri {
			get {
				return this.SourceUri;
			}
		}

		/// <summary>
		/// Gets the ServiceConnector
		/// </summary>
		public IServiceConnector Service {
			get {
				return this.service;
			}
		}
		#endregion

		#region IDynamicModelCollection implementation

		#region Private Properties
		/// <summary>
		/// Gets the EventAggregator
		/// </summary>
		private IEventAggregator EventAggregator {
			get {
				return this.eventAggregator;
			}
		}
		#endregion

		/// <summary>
		/// Gets the service object with the given id, or null if it is not contained.
		/// </summary>
		/// <param name="serviceObjectId">The id of the service object.</param>
		/// <returns>The matching service object or null.</returns>
		public IServiceObject this[IIdObject serviceObjectId] {
			get {
				// Id.Equals is called on each element, so an element whose Id is null throws
				// instead of being skipped.
				return this.FirstOrDefault(i => i.Id.Equals(serviceObjectId));
			}
		}

		/// <summary>
		/// Create a new ServiceObject by the given IDynamicModelTemplate.
		/// </summary>
		/// <param name="template">The template to use on the creation.</param>
		/// <returns>Returns the created dynamic service object. If creation fails it will return null</returns>
		public IServiceObject Create(IDynamicTemplate template) {
			IServiceResponse expectedResponse;
			IServiceObject result;
			// The create request and the read of LastCreatedModel sit under one lock, so two
			// Create calls on this collection cannot swap each other's result.
			lock (this.collectionLock) {
				expectedResponse = this.CreateServiceObject(template.Xml);
				result = this.CreateDynamicModel(expectedResponse);
			}
			return result;
		}

		/// <summary>
		/// Create a new service object using the specified operation.
		/// </summary>
		/// <param name="template">The template to use on the creation.</param>
		/// <param name="operationUri">The uri of the operation to use when creating.</param>
		/// <returns>The created model.</returns>
		public IServiceObject CreateWithOperation(IDynamicTemplate template, string operationUri) {
			// A relative operationUri is passed to the connector unresolved; turning it into an
			// absolute address is left to the connector.
			var response = this.Service.Create(new Uri(operationUri, UriKind.RelativeOrAbsolute), template.Xml);

			// Does not take collectionLock, so LastCreatedModel can belong to a Create running at
			// the same moment.
			return this.CreateDynamicModel(response);
		}

		/// <summary>
		/// Duplicates the given model
		/// </summary>
		/// <param name="model">The model to duplicate</param>
		public void Duplicate(IServiceObject model) {
			if (model == null) {
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The argument serviceObjectId can not be null."));
			}

			var objectRestUri = RestUri.FromUri(model.Id.Uri);
			// The source is given only in the query string, built from the trimmed REST path, for
			// example "operations/copy?srcurl=" plus that path. The path is not URL-escaped.
			var operationUri = new Uri("operations/copy?srcurl=" + objectRestUri.TrimBase(), UriKind.Relative);
			// Returns nothing; the copy reaches the collection only through whatever the object
			// cache does with the response.
			this.objectCache.ExecuteServiceRequest(this.Service.Create(operationUri));
		}

		/// <summary>
		/// Deletes the Child with the Id child.
		/// </summary>
		/// <param name="child">The model to remove</param>
		public void Delete(IServiceObject child) {
			IServiceResponse serviceResponse;
			lock (this.collectionLock) {
				// child is not null-checked, so a null child throws NullReferenceException here.
				serviceResponse = this.Service.Delete(child.Id.Uri);
				this.objectCache.ExecuteServiceRequest(serviceResponse);
			}

		}

		/// <summary>
		/// Retrieves the template which defines what new Model objects look like when
		/// created in this module.
		/// </summary>
		/// <returns>the template for this collection</returns>
		public IDynamicTemplate GetTemplate() {
			// Fetched on every call and never cached here, so each call asks the template fetcher
			// again.
			var template = this.templateFetcher.GetTemplate(this.Category, TemplateRepresentation.Create);
			if (template != null) {
				IDynamicTemplate dynamicTemplate = new DynamicTemplate(template);
				return dynamicTemplate;
			}
			throw new DynamicModelCollectionException(string.Format(CultureInfo.InvariantCulture, "Unable to get the template for the entity {0}", this.Category));
		}
		#endregion

		/// <summary>
		/// The created model is read from the cache's LastCreatedModel rather than from the
		/// response, so this is correct only while no other creation goes through the same cache in
		/// between.
		/// </summary>
		private IServiceObject CreateDynamicModel(IServiceResponse serviceResponse) {
			this.objectCache.ExecuteServiceRequest(serviceResponse);
			return objectCache.LastCreatedModel;
		}

		private IServiceResponse CreateServiceObject(XElement xml) {
			return this.Service.Create(this.sourceUri, xml);
		}

		private void SubscribeToEventAggregator() {
			this.EventAggregator.GetEvent<RequestListeningDynamicModelCollectionsEvent>().Subscribe(
				param => { this.OnCallForListeningDynamicModelCollectionEvent(); });
		}

		/// <summary>
		/// Event fired by the soap model.  Returns the source uri to the DynamicModel*Module to indicate what collections are listening.
		/// </summary>
		private void OnCallForListeningDynamicModelCollectionEvent() {
			this.EventAggregator.GetEvent<ResponseListeningDynamicModelCollectionEvent>().Publish(new ResponseListeningDynamicModelCollectionEventArg(this.Uri));
		}

		private void InitiateCollection() {
			foreach (var serviceObject in this.objectCache.GetModels(this.feed)) {
				// Skips objects already in the list, so duplicates in the feed are added only
				// once.
				if (!this.Contains(serviceObject)) {
						this.Add(serviceObject);
				}
			}
		}
	}
}
