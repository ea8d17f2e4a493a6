/*
 * Exposes one XML element of a syndication item as an object whose members are read and written by
 * name through DynamicObject. Reading a member looks up the child node: an element with children
 * becomes a nested DynamicModel, cached by name; a leaf yields its text value. Writing a member
 * edits a copy of the whole document and sends it to the service; the object cache handles the
 * response. The constructor reads composition and association links from the XML, and child
 * collections are fetched from the service the first time they are requested. Refresh merges new
 * XML into this model and its nested models, raises PropertyChanged for each node reported as
 * changed, and passes the change up to the parent through a callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Base;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Models.Exceptions;
using Selsatia.Sollemex.Models.Task;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Service;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.Events;
using Action = System.Action;

namespace Selsatia.Sollemex.Models
{
	/// <summary>
	/// Dynamic Model. Contains XML that are base at runtime
	///  
	///  Eg. <c>test.Payment.Amount = 12;</c>
	///  
	///  Would look for a Payment element in the xml
	///  <c>
	///    &lt;some name="Payment"&gt;
	///        &lt;apply_to name="AccountId"&gt;
	///           &lt;account value="Id of 12"/&gt;
	///        &lt;/apply_to&gt;
	///        &lt;amount&gt;
	///         &lt;nominal_amount type="Decimal" currency="EUR" value="10" /&gt;
	///         &lt;canceled_amount type="Decimal" currency="EUR" value="1" /&gt;
	///         &lt;total_amount type="Decimal" currency="EUR" value="10" /&gt;
	///        &lt;/amount&gt;
	///    &lt;/some&gt;        
	///  </c>  
	///  from the first element called "Payment" it would be set the amount (In this case amount is a complex member)
	///  so it will look for the next member "Amount"
	/// </summary>
	[Serializable]
	public partial class DynamicModel : DynamicObject, IDynamicModel, IRefreshable,IParent
	{
		/// <summary>
		/// GetAssociationCollection checks this dictionary before DynamicAssociationModels, so an
		/// entry here wins.
		/// </summary>
		private readonly IDictionary<QualifiedName, IServiceObjectReadOnlyCollection> associationModels =
			new Dictionary<QualifiedName, IServiceObjectReadOnlyCollection>();

        
	    private readonly IServiceObjectRegistration serviceObjectRegistration;
	    private readonly IXmlInterpreter xmlInterpreter;
	    private readonly Uri baseUri;
	    private readonly IObjectCacheFacade objectCache;
	    private readonly IServiceConnector service;
	    private readonly Action<XElement> notifyParentModels;
	    private readonly IConcreteModelAvailability concreteModelAvailability;
	    private readonly SyndicationItem syndicationItem;
	    private readonly ITemplateFetcher templateFetcher;
	    private readonly IEventAggregator eventAggregator;
	    /// <summary>
	    /// creationDate and category are filled on first read; DateTime.MinValue and
	    /// EntityType.Unknown mean "not read yet", so a stored value equal to either is looked up
	    /// again on every access.
	    /// </summary>
	    private DateTime creationDate;
        private Uri uri;
	    private EntityType category = EntityType.Unknown;
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(DynamicModel));

        /// <summary>
        /// Composition links keyed by qualified name, filled by ReadCompositions in the
        /// constructor; the property creates the dictionary on first use.
        /// </summary>
        private Dictionary<QualifiedName, AtomLink> compositions;
        /// <summary>
        /// This is the dictionary passed to the constructor, not a copy, so ReadAssociations adds
        /// links into the caller's dictionary.
        /// </summary>
        private IDictionary<QualifiedName, IUnidirectionalAtomAssociationLink> associations;
        /// <summary>
        /// Nested models created by GetMember, keyed by property name. Later reads return the same
        /// instance, and RefreshComplexTypes can reach them.
        /// </summary>
        private IDictionary<string, DynamicModel> complexTypes;
	    private IDictionary<QualifiedName, IServiceObjectReadOnlyCollection> dynamicCompositionModels;
	    private IDictionary<QualifiedName, IAssociationModelCollectionSubSet> dynamicAssociationModels;
	    private bool alreadyDisposed;
        private IIdObject idObject;

        internal Dictionary<QualifiedName, AtomLink> Compositions
		{
			get { return compositions ?? (compositions = new Dictionary<QualifiedName, AtomLink>()); }
		}

		/// <summary>
		/// There is no lazy creation here. A null associatedLink argument makes ReadAssociations
		/// throw as soon as the XML holds an association link.
		/// </summary>
		private IDictionary<QualifiedName, IUnidirectionalAtomAssociationLink> Associations
		{
			get { return associations; }
		}

		private IDictionary<QualifiedName, IServiceObjectReadOnlyCollection> DynamicCompositionModels
		{
			get { return dynamicCompositionModels ?? (dynamicCompositionModels = new Dictionary<QualifiedName, IServiceObjectReadOnlyCollection>()); }
		}

		private IDictionary<QualifiedName, IAssociationModelCollectionSubSet> DynamicAssociationModels
		{
			get { return dynamicAssociationModels ?? (dynamicAssociationModels = new Dictionary<QualifiedName, IAssociationModelCollectionSubSet>()); }
		}

		private IDictionary<QualifiedName, IServiceObjectReadOnlyCollection> AssociationModels
		{
			get { return associationModels; }
		}

		private IDictionary<string,DynamicModel> ComplexTypes
		{
			get { return complexTypes ?? (complexTypes = new Dictionary<string, DynamicModel>()); }
		}

	    /// <summary>
		/// Constructs a new DynamicModel
		/// </summary>
		/// <param name="syndicationItem"></param>
		/// <param name="xml"></param>
		/// <param name="baseUri"></param>
		/// <param name="service"></param>
		/// <param name="objectCache"></param>
	    /// <param name="notifyParentModels"></param>
		/// <param name="registration"></param>
		/// <param name="associatedLink"></param>
		/// <param name="concreteModelAvailability"></param>
	    /// <param name="templateFetcher"></param>
	    /// <param name="eventAggregator"></param>
		public DynamicModel(
			SyndicationItem syndicationItem, 
			XElement xml, 
			Uri baseUri,
			IServiceConnector service, 
			IObjectCacheFacade objectCache,
	        Action<XElement> notifyParentModels,
			IServiceObjectRegistration registration
			, IDictionary<QualifiedName, IUnidirectionalAtomAssociationLink> associatedLink
			, IConcreteModelAvailability concreteModelAvailability
	        , ITemplateFetcher templateFetcher
			, IEventAggregator eventAggregator)

		{
			// Assignment order matters: syndicationItem must be set before the interpreter is
			// built, because Category reads it.
			this.eventAggregator = eventAggregator;
		    this.templateFetcher = templateFetcher;
		    this.concreteModelAvailability = concreteModelAvailability;
		    if (xml == null)
				throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "xml"));
			if (objectCache == null)
				throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "objectCache"));
			associations = associatedLink;
			this.notifyParentModels = notifyParentModels;
	        this.objectCache = objectCache;
			this.baseUri = baseUri;
			this.service = service;
			serviceObjectRegistration = registration;
		    this.syndicationItem = syndicationItem;

            // The fallback decorator gets the template fetcher and a factory that builds a fresh
            // interpreter over the same element. Its EntityType comes from the syndication item's
            // category.
            xmlInterpreter = new XmlInterpreterFallbackDecorator(
                new XmlInterpreter(xml),
		        this.templateFetcher,
		        () => new XmlInterpreter(xml)
            )
            { EntityType = Category };
            
		    // Both reads go through xmlInterpreter, so they must run after it is built.
		    ReadCompositions();
			ReadAssociations();
		}

		/// <summary>
		/// Deserialisation constructor.  
		/// </summary>
		/// <param name="info">Deserialised serialization info.</param>
		/// <param name="context">Serialisation source context.</param>
		protected DynamicModel(SerializationInfo info, StreamingContext context)
		{
			// Only the XML and the base URI are restored. Service, cache, syndication item and
			// callback stay null, so members that use them have nothing to work with after
			// deserialisation.
			xmlInterpreter = new XmlInterpreter(XDocument.Parse(info.GetString("XmlInterpreter")).Document.Root);
			baseUri = new Uri(info.GetString("BaseUri"), UriKind.RelativeOrAbsolute);
		}

		/// <summary>
		/// Notifies whenever a property changed
		/// </summary>
		public virtual event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Identifier of the current Model.
		/// </summary>
		public IIdObject Id {
			// Created once from the syndication item and reused.
			get { return idObject ?? (idObject = syndicationItem.CreateIdObject()); }
		}

		public DateTime CreationDate
		{
			get
			{
				if (creationDate == DateTime.MinValue)
					creationDate = XmlInterpreter.GetCustomTypeValue<DateTime>("Created");
				return creationDate;
			}
		}

	    public EntityType Category
	    {
	        get
	        {
	            if (category == EntityType.Unknown)
	                category = syndicationItem.GetCategory();
	            return category;
	        }
	    }

        public Uri Uri
        {
            get { return uri ?? (uri = syndicationItem.GetUrl()); }
        }

		public Uri BaseUri
		{
			get { return baseUri; }
		}

		public IXmlInterpreter XmlInterpreter
		{
			get { return xmlInterpreter; }
		}

		/// <summary>
		/// Returns the current etag
		/// </summary>
		public string Etag
		{
			// Computed from the current XML on every call, so it reflects the latest refresh.
			get { return AtomModel.GetEtag(XmlInterpreter.XmlFile); }
		}

		/// <summary>
		/// Returns loaded child collections
		/// </summary>
		public IEnumerable<IServiceObjectReadOnlyCollection> LoadedChildCollections
		{
			// Holds only collections already fetched by GetChildCollection, not every composition
			// link.
			get { return DynamicCompositionModels.Values ; }
		}


		/// <summary>
		/// Removes a loaded collection
		/// </summary>
		/// <param name="collectionId">The id of a loaded collection</param>
		public void RemoveCollectionFromLoadedCollections(string collectionId)
		{
			// The model's key is found by matching the collection instance, then removed. An
			// unknown id leaves the dictionary unchanged.
			var loadedCollection = LoadedChildCollections.FirstOrDefault(c => c.Id.Id == collectionId);
			if (loadedCollection != null)
			{
				var key = DynamicCompositionModels.FirstOrDefault(d => d.Value == loadedCollection).Key;
				DynamicCompositionModels.Remove(key);
			}
		}


        protected virtual void OnPropertyChanged(string propertyName)
		{
            // The handler is copied to a local so that an unsubscription between the null check
            // and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                // The event is raised through Dispatch at Normal dispatcher priority rather than
                // directly on the calling thread.
                Dispatch.Action(() => handler(this, e), System.Windows.Threading.DispatcherPriority.Normal, true);
            }
		}

		/// <summary>
		/// Get a child collection associated with this model, if it doesn't exist, it is created	
		/// </summary>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public IServiceObjectReadOnlyCollection GetChildCollection(QualifiedName entityType)
		{
			// AddChildCollection may add nothing: unknown name, invalid response or empty
			// document. In that case the indexer below throws KeyNotFoundException.
			if (!DynamicCompositionModels.ContainsKey(entityType))
				AddChildCollection(entityType);
            return DynamicCompositionModels[entityType];
		}

		/// <summary>
		/// Check if a child collection is already loaded
		/// </summary>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public bool HasChildModelCollection(QualifiedName entityType)
		{
			return DynamicCompositionModels.ContainsKey(entityType);
		}

		/// <summary>
		/// GetAssociationCollection an association, if the association hasn't been loaded before it is loaded
		/// </summary>
		/// <param name="association"></param>
		/// <returns></returns>
		public IServiceObjectReadOnlyCollection GetAssociationCollection(QualifiedName association)
		{
			// If neither dictionary holds the key after the add attempt, the final indexer throws
			// KeyNotFoundException.
			if (!DynamicAssociationModels.ContainsKey(association) && !AssociationModels.ContainsKey(association))
				AddAssociationCollection(association);
			return AssociationModels.ContainsKey(association) ? AssociationModels[association] : DynamicAssociationModels[association];
		}

		/// <summary>
		/// GetObjectData
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The whole owning document is stored, not just this element. A nested model
			// deserialised from it therefore wraps the document root rather than its own element.
			info.AddValue("XmlInterpreter", XmlInterpreter.XmlFile.Document.ToString());
			info.AddValue("BaseUri",BaseUri.ToString());
		}

	    /// <summary>
	    /// Sends the document of the modified element to the service
	    /// and executes the response in the object cache
	    /// </summary>
	    /// <param name="modifiedXml"></param>
	    public void Update(XElement modifiedXml)
	    {
	        // The local XML is not edited here; any change reaches it only through what the object
	        // cache does with the response.
	        var response = service.Update(Uri, modifiedXml.Document);
	        objectCache.ExecuteServiceRequest(response);
	    }

	    /// <summary>
		/// Try get a member from from the class
		/// </summary>
		/// <param name="binder"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			// A missing node yields null with success. Only DynamicModelException turns into a
			// failed binding; any other exception propagates to the caller.
			try
			{
				result = GetMember(binder.Name);
				return true;
			}
			catch (DynamicModelException)
			{
				result = null;
				return false;
			}
		}

		/// <summary>
		/// Get member from the xml
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public object GetMember(string propertyName)
        {
	        // Null means the node does not exist, which differs from an empty leaf value.
	        XElement element = XmlInterpreter.GetNode(propertyName);
	        if (element == null)
		        return null;
			if (element.HasElements)
			{
				// The cache key is the property name, so the same nested model is returned until
				// the model is disposed or replaced.
				if (ComplexTypes.Keys.Contains(propertyName))
				{
					return ComplexTypes[propertyName];
				}
				// The nested model shares this model's service, cache and syndication item, and
				// gets an empty association dictionary. Its parent callback runs this model's
				// UpdateXml with notifyParents, so a change bubbles up one level at a time to the
				// root.
				DynamicModel dynamicmodel = new DynamicModel(syndicationItem, element, baseUri, service, objectCache, 
                    newXml => UpdateXml(newXml, notifyParents:true), serviceObjectRegistration,
				    new Dictionary<QualifiedName, IUnidirectionalAtomAssociationLink>(),
					concreteModelAvailability, templateFetcher, eventAggregator);
				ComplexTypes.Add(propertyName, dynamicmodel);
				return dynamicmodel;
			}
			// A reader over the whole document, or over the element alone when it has no document.
			// It first moves to this model's own element, then scans for descendants that share
			// the leaf's name.
			using (var xmlReader = XmlReader.Create(element.Document != null ? element.Document.CreateReader() : element.CreateReader(), new XmlReaderSettings()))
			{
				xmlReader.ReadToDescendant(XmlInterpreter.XmlFile.Name.LocalName, XmlInterpreter.XmlFile.Name.NamespaceName);
				object value;
				// Several descendants can share a name. The loop keeps reading until the value
				// matches the target element's text or the reader reaches the end. Without schema
				// typing, ReadElementContentAsObject returns the content as a string.
				do
				{
					xmlReader.ReadToDescendant(element.Name.LocalName, element.Name.NamespaceName);
					value = xmlReader.ReadElementContentAsObject();
				} while (!IsRightMember(value, element) && !xmlReader.EOF);
				// If the end is reached before a match, the exception makes TryGetMember report
				// failure.
				if (xmlReader.EOF)
					throw new DynamicModelException(string.Format("Element {0} not found.", propertyName));
				return value;
			}
		}

		/// <summary>
		/// Sets a member of this class and sends the update to the service
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="value"></param>
		public void SetMember(string propertyName, object value)
	    {
			// The XML is loaded into a fresh XDocument, so the change is made on a copy and the
			// model's own XML stays unchanged until the service response is handled.
			using (XmlReader reader = XmlInterpreter.XmlFile.Document != null ? XmlInterpreter.XmlFile.Document.CreateReader() : XmlInterpreter.XmlFile.CreateReader())
			{
			    XElement root = XDocument.Load(reader).Root;
				// The first element in the copy with this model's element name is taken as the
				// model's node.
				XElement node = root.DescendantsAndSelf().First(xe => xe.Name == XmlInterpreter.XmlFile.Name);
				XElement target = new XmlInterpreter(node).GetNode(propertyName);
				// An unknown property name leaves target null and this assignment throws;
				// TrySetMember turns that into false. A null value also throws, inside
				// ConvertToTarget.
				target.Value = ConvertToTarget(value);

				// The entire copied document is sent, not just the changed node.
				Update(root.Document.Root);
			}
		}

		/// <summary>
		/// Try set a member, overrides default behavior
		/// </summary>
		/// <param name="binder"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override bool TrySetMember(SetMemberBinder binder,object value)
		{
			// Unlike TryGetMember, any exception here, including service failures, becomes a
			// failed binding.
			bool result = true;
			try
			{
				SetMember(binder.Name,value);
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns all child collections that are types of this model type
		/// </summary>
		/// <returns></returns>
		public IEnumerable<IServiceObjectReadOnlyCollection> GetAllChildCollectionsOfSameEntityType()
		{
			// Lazily evaluated: each enumeration calls GetChildCollection for every matching link,
			// which may trigger service reads for collections not yet loaded.
			return Compositions.Where(c => c.Value.EntityType == Category).Select(c => GetChildCollection(c.Key));
		}

	    /// <summary>
	    /// Gets the URI of a child collection specified in the XML.
	    /// </summary>
	    /// <param name="qualifiedName"></param>
	    /// <returns></returns>
	    public Uri GetUri(QualifiedName qualifiedName)
		{
			// Throws KeyNotFoundException for a name without a composition link; check with
			// HasChildCollection first.
			return Compositions[qualifiedName].Href;
		}

		/// <summary>
		/// Checks if it has the child specified in the xml
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		public bool HasChildCollection(QualifiedName child)
		{
			return Compositions.ContainsKey(child);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Refreshes the model with the new xml
		/// </summary>
		/// <param name="syndicationXml"></param>
		public void Refresh(XElement syndicationXml)
		{
		    // This model is merged first, with parent notification. Nested models are then
		    // refreshed without notifying parents, which avoids re-sending the same change up the
		    // chain.
		    UpdateXml(syndicationXml, notifyParents:true);
		    RefreshComplexTypes(syndicationXml);
        }


		/// <summary>
		/// The base dispose method. Clears the collections 
		/// </summary>
		/// <param name="isDisposing"></param>
		protected virtual void Dispose(bool isDisposing)
		{
			// A second call does nothing. Only the three dictionaries are cleared; the collections
			// they held are not disposed, and ComplexTypes and Associations are left as they are.
			if (alreadyDisposed)
				return;
			if (isDisposing)
			{
				DynamicCompositionModels.Clear();
				DynamicAssociationModels.Clear();
				Compositions.Clear();
			}
			alreadyDisposed = true;
		}


		#region Private Methods

		private bool IsRightMember(object result, XElement directChild)
		{
			// A null value matches only an element with empty text. Otherwise the comparison
			// ignores case, so "abc" matches element text "ABC".
			if(result == null)
				return directChild.Value == string.Empty;
			return ConvertToTarget(result).ToUpper() == directChild.Value.ToUpper();
		}

		/// <summary>
		/// Known primitive types go through XmlConvert for culture-invariant XML text: 12.5m gives
		/// "12.5" and true gives "true", where bool.ToString would give "True". A DateTime is
		/// written in UTC mode, so a local time is converted to UTC with a "Z" suffix. Other types
		/// fall back to ToString, and a null value throws.
		/// </summary>
		private string ConvertToTarget(object value)
		{
			if(value is Guid)
			{
				return XmlConvert.ToString((Guid) value);
			}
			if(value is DateTimeOffset)
			{
				return XmlConvert.ToString((DateTimeOffset) value);
			}
			if(value is DateTime)
			{
				return XmlConvert.ToString((DateTime) value, XmlDateTimeSerializationMode.Utc);
			}
			if(value is TimeSpan)
			{
				return XmlConvert.ToString((TimeSpan) value);
			}
			if(value is double)
			{
				return XmlConvert.ToString((Double) value);
			}
			if(value is float)
			{
				return XmlConvert.ToString((float) value);
			}
			if(value is ulong)
			{
				return XmlConvert.ToString((ulong) value);
			}
			if(value is uint)
			{
				return XmlConvert.ToString((uint) value);
			}
			if(value is ushort)
			{
				return XmlConvert.ToString((ushort) value);
			}
			if(value is byte)
			{
				return XmlConvert.ToString((byte) value);
			}
			if(value is long)
			{
				return XmlConvert.ToString((long) value);
			}
			if(value is int)
			{
				return XmlConvert.ToString((int) value);
			}
			if(value is short)
			{
				return XmlConvert.ToString((short) value);
			}
			if(value is sbyte)
			{
				return XmlConvert.ToString((sbyte) value);
			}
			if(value is decimal)
			{
				return XmlConvert.ToString((decimal) value);
			}
			if(value is char)
			{
				return XmlConvert.ToString((char) value);
			}
			if(value is bool)
			{
				return XmlConvert.ToString((bool) value);
			}
			return value.ToString();
		}


	    /// <summary>
	    /// Depth-first: nested models are refreshed before this one. Each merges a deep copy of the
	    /// new XML without calling its parent.
	    /// </summary>
	    private void RefreshComplexTypes(XElement newXml)
	    {
	       foreach (var complexType in ComplexTypes.Values)
	       {
	           complexType.RefreshComplexTypes(newXml);
	       }
           UpdateXml(new XElement(newXml), notifyParents:false);
	    }

	    void UpdateXml(XElement element, string notifyProperty = null, bool notifyParents = true)
	    {            
            // The incoming XML must contain an element with this model's element name, self
            // included; otherwise First throws InvalidOperationException.
            XElement desElement = element.DescendantsAndSelf().First(xe => xe.Name == XmlInterpreter.XmlFile.Name);
            // The returned nodes are the ones reported as changed; their local names become the
            // PropertyChanged names below.
            var nodes = XmlNodeComparer.CollectNodesAndUpdateNodes(desElement, XmlInterpreter.XmlFile);

            XElement contentOfTarget = XmlInterpreter.GetElementFromElement(XmlInterpreter.XmlFile, "content");
            XElement contentOfSource = XmlInterpreter.GetElementFromElement(desElement, "content");
	        // When both sides have a "content" element, their first child nodes are compared too,
	        // adding to the same node collection. Each first child must be an element, or the cast
	        // throws.
	        if (contentOfTarget != null && contentOfSource != null)
	        {
	            XmlNodeComparer.CollectNodesAndUpdateNodes(nodes, (XElement) contentOfSource.FirstNode, (XElement) contentOfTarget.FirstNode);
	        }
	        foreach (var node in nodes)
	        {
	            OnPropertyChanged(node.LocalName);
	        }
            if (notifyProperty != null)
                OnPropertyChanged(notifyProperty);
			// The original element is passed up, not the located descendant, so the parent can
			// find its own element inside it.
			if (notifyParents)
				notifyParentModels(element);
		}

        void ReadCompositions()
	    {
	        // Only links that carry qname, cat and href are kept. Values that cannot be converted
	        // are skipped, but a repeated qname makes Add throw ArgumentException.
	        IEnumerable<XElement> elements = XmlInterpreter.GetElements("link","qname");
	        foreach (XElement element in elements)
	        {
	            XAttribute qnameAttr = element.Attribute("qname");
	            XAttribute cat = element.Attribute("cat");
	            XAttribute href = element.Attribute("href");
                if (qnameAttr != null && href != null && cat != null)
	            {
	                var converter = TypeDescriptor.GetConverter(typeof (QualifiedName));
	                var typeconv = TypeDescriptor.GetConverter(typeof (EntityType));
                    // Converted through the registered TypeDescriptor converters; a null result is
                    // skipped by the check below.
                    QualifiedName? qName = (QualifiedName?)converter.ConvertFrom(qnameAttr.Value);
	                EntityType? type = (EntityType?)typeconv.ConvertFrom(cat.Value);
	                if (qName != null && type != null)
	                    Compositions.Add(qName.Value, new AtomLink(qName.Value, type.Value,new Uri(href.Value, UriKind.RelativeOrAbsolute)));
	            }
	        }
	    }


        void ReadAssociations()
		{
			// Each association link is keyed by its association name, and a duplicate name makes
			// Add throw ArgumentException.
			IEnumerable<XElement> associations = XmlInterpreter.GetAssociations("link", "qname");
			foreach (XElement element in associations)
			{
				var link = UnidirectionalAtomAssociationLink.Create(element);
				Associations.Add(link.AssociationName, link);
			}
		}

		/// <summary>
		/// Does nothing for a name without a composition link.
		/// </summary>
		void AddChildCollection(QualifiedName childCollectionName)
		{
			if(Compositions.ContainsKey(childCollectionName))
			{
				AtomLink composition = Compositions[childCollectionName];
				var restQueryUri = new RestUri(composition.Href.OriginalString, UriKind.RelativeOrAbsolute);
				// The service is read before the cache is consulted, so even a cached collection
				// is attached only when this response is valid and its document has a root.
				var response = service.Read((Uri)restQueryUri);

				if (response.IsValid)
				{
					if (response.DataResponse.Document?.Root != null && 
                        !DynamicCompositionModels.Keys.Contains(childCollectionName))
					{
                        // A collection already cached for the same href is reused instead of
                        // building a new one.
                        var model = objectCache.GetCachedDynamicModelCollection(composition.Href);
                        if (model == null)
                        {
                            switch (composition.EntityType)
                            {
                                // These four entity types become a ModelCollection of cached
                                // models, and the href is registered with
                                // serviceObjectRegistration. Every other type gets a
                                // DynamicModelCollection built from the response.
                                case EntityType.Product:
                                case EntityType.Configuration: 
                                case EntityType.EDevice:
                                case EntityType.ConfigurationApplication:
                                    var feed = response.DataResponse.AsSyndicationFeed();
                                    var models = objectCache.GetModels(feed);
                                    model = new ModelCollection(feed.CreateIdObject(composition.Href), models);
                                    serviceObjectRegistration.RegisterCollection(composition.Href);
                                    break;
                                default:
                                    model = new DynamicModelCollection(
                                    composition.EntityType, composition.Href, BaseUri, response.DataResponse.AsSyndicationFeed(),
                                    service, AtomModel.Create(response.DataResponse), objectCache, eventAggregator,
                                    templateFetcher, serviceObjectRegistration);
                                    break;
                            }
                            objectCache.AddCollection(model);
                        }
                        // A collection is attached only once; a name already present is skipped by
                        // the check above.
                        DynamicCompositionModels.Add(childCollectionName, model);
					}
				}
				else
				{
					// Only an invalid response is logged. An empty document leaves nothing
					// attached and logs nothing, so the caller's indexer then throws.
					Log.Error(string.Format(CultureInfo.InstalledUICulture, "Unable to add childcollection: {0}", childCollectionName));
				}
			}

		}

		#endregion
	}
}
