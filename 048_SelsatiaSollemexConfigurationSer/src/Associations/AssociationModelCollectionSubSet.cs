/*
 * Keeps a client-side list of association models for one source URI and turns edits on it into
 * service calls. Create, Delete and Duplicate each send a request through the service connector
 * and pass the response to the object cache, and none of them changes the list itself. Items enter
 * and leave the list only through Add and the Remove overloads. The association template is
 * fetched lazily once and copied for each Create.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.ConfigurationService;
using Selsatia.Sollemex.ConfigurationServiceClient.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Logger;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.ActionConvention;
using Selsatia.Sollemex.Universal.Helper;
using System.Linq;

using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public partial class AssociationModelCollectionSubSet : ObservableCollection<IServiceObject>, IAssociationModelCollectionSubSet
    {
        private readonly IServiceConnector service;
        private readonly Uri sourceUri;
        private readonly Func<XElement> getTemplate;
        private readonly IObjectCacheFacade objectCache;
        private readonly IIdObject id;
        /// <summary>
        /// Cached result of getTemplate, filled on the first Create and never changed afterwards,
        /// because each caller gets a deep copy.
        /// </summary>
        private XElement associationTemplate;
        /// <summary>
        /// Set only through SetObserver and used by Unregister.
        /// </summary>
        private ICollectionObserver collectionObserver;
        public AssociationModelCollectionSubSet(IIdObject idObject, IServiceConnector service, Uri sourceUri, Func<XElement> getTemplate, IObjectCacheFacade objectCache, IServiceObjectRegistration serviceObjectRegistration)
        {
            id = idObject;
            this.objectCache = objectCache;
            this.getTemplate = getTemplate;
            this.sourceUri = sourceUri;
            this.service = service;

            // The source URI is registered as a collection as soon as the object is built, before
            // any item is added.
            serviceObjectRegistration.RegisterCollection(this.sourceUri);
        }

        public IIdObject Id
        {
            get { return id; }
        }

        /// <summary>
        /// Factory taking the same parameters as the constructor and returning the object through
        /// its interface.
        /// </summary>
        public static IAssociationModelCollectionSubSet CreateInstance(IIdObject idObject, IServiceConnector serviceConnector, Uri sourceUri, Func<XElement> getTemplate, IObjectCacheFacade objectCache, IServiceObjectRegistration serviceObjectRegistration)
        {
            var model = new AssociationModelCollectionSubSet(idObject, serviceConnector, sourceUri, getTemplate, objectCache, serviceObjectRegistration);
            return model;
        }

        public void Create(IDynamicModel target)
        {
            // Works on a copy, so the Association element added below never builds up inside the
            // cached template.
            XElement associationTemplate = GetAssociationTemplate();

            var end = new XElement(new XElement(XmlNamespace.Configuration + "End", new XAttribute("href", target.Id.Uri)));
            // Example: for a target whose Id.Uri is U, the template gains an Association element
            // with removable="true" containing an End element with href="U", both in the
            // configuration namespace.
            associationTemplate.Add(new XElement(XmlNamespace.Configuration + "Association", new XAttribute("removable", "true"), end));

            // The request is posted to the source URI, and this method does not add anything to
            // the list; the response goes to the object cache.
            IServiceResponse response = service.Create(sourceUri, associationTemplate);
            objectCache.ExecuteServiceRequest(response);
        }

        public void Delete(IServiceObject association)
        {
            // The argument must be an IAssociationModel, or the cast throws InvalidCastException;
            // the delete targets the association link's URI, not the model's own Id.
            var associationLink = (IAssociationModel)association;
            IServiceResponse response = service.Delete(associationLink.AssociationLinkIdObject.Uri);
            objectCache.ExecuteServiceRequest(response);
        }

        public void Duplicate(IServiceObject model)
        {
            var restUri = RestUri.FromUri(model.Id.Uri);
            // Builds a relative copy URI whose srcurl query is the value RestUri.TrimBase returns
            // for the model's URI; the request is sent without a body.
            var duplicateUri = new Uri("operations/copy?srcurl=" + restUri.TrimBase(), UriKind.Relative);
            objectCache.ExecuteServiceRequest(service.Create(duplicateUri));
        }

        public new IEnumerator<IServiceObject> GetEnumerator()
        {
            return base.GetEnumerator();
        }

        public void Remove(string modelId)
        {
            // Matches on Id.Id and casts the first match to IAssociationModel, so a matching item
            // of another type throws InvalidCastException, while no match leaves the list
            // unchanged.
            var removeAssociationModel = (IAssociationModel)this.FirstOrDefault(associationModel => associationModel.Id.Id == modelId);

            if (removeAssociationModel != null)
            {
                // Resolves to the inherited Remove(IServiceObject), which raises the
                // collection-changed notification.
                Remove(removeAssociationModel);
            }
        }

        public void Add(IAssociationModel associationModel)
        {
            base.Add(associationModel);
        }

        public void SetObserver(ICollectionObserver observer)
        {
            collectionObserver = observer;
        }

        public void Unregister()
        {
            // Requires SetObserver to have run first; with no observer set this throws
            // NullReferenceException.
            collectionObserver.Unregister();
        }

        private XElement GetAssociationTemplate()
        {
            // The delegate runs again only if it returned null on an earlier call.
            if (associationTemplate == null)
            {
                associationTemplate = getTemplate();
            }

            return new XElement(associationTemplate);
        }
    }
}
