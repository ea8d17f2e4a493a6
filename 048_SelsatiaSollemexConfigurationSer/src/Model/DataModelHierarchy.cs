/*
 * Keeps, per model id, two lookup tables filled from the links of a syndication item: one maps a
 * qualified name to a child collection URI, the other maps it to an association link. AddUris
 * sorts each link by media type into one table or the other. The getters read the tables back and
 * give null or an empty result, rather than throwing, when a model or name is absent. Both tables
 * are shared instance state: Remove drops one model from both, and Reset empties both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    public class DataModelHierarchy : IDataModelHierarchy
    {
        public DataModelHierarchy() : this(new Dictionary<IIdObject, IDictionary<QualifiedName, string>>())
        {        
        }
        
        /// <summary>
        /// This may be a dictionary handed in through the internal constructor, so Reset and Remove
        /// also change that caller's instance; the association table, by contrast, is always
        /// created fresh.
        /// </summary>
        private readonly IDictionary<IIdObject, IDictionary<QualifiedName, string>> hirarchyDictionary;
        private readonly IDictionary<IIdObject, IDictionary<QualifiedName, IUnidirectionalAtomAssociationLink>> associationDictionary = new Dictionary<IIdObject, IDictionary<QualifiedName, IUnidirectionalAtomAssociationLink>>();

        internal DataModelHierarchy(IDictionary<IIdObject, IDictionary<QualifiedName, string>> hirarchyDictionary)
        {
            this.hirarchyDictionary = hirarchyDictionary;
        }

        public string GetCollectionUri(IIdObject modelId, QualifiedName qualifiedName)
        {
            // The second check looks at every model's names, so a name that belongs only to
            // another model passes it; FirstOrDefault on this model's table then yields the
            // default pair, whose Value is null.
            if (hirarchyDictionary.ContainsKey(modelId) && hirarchyDictionary.Values.Any(p => p.ContainsKey(qualifiedName)))
            {
                return hirarchyDictionary[modelId].FirstOrDefault(p => p.Key == qualifiedName).Value;
            }
            else
            {
                return null;
            }
        }

        public IEnumerable<String> GetAllChildCollections(IIdObject modelId)
        {
            IDictionary<QualifiedName, string> childDefinitions;

            // An unknown model yields an empty array, so callers can enumerate the result without
            // a null check.
            return hirarchyDictionary.TryGetValue(modelId, out childDefinitions)
                       ? childDefinitions.Values
                       : new String[] { };
        }

        public bool HasAssociation(IIdObject id, QualifiedName qualifiedName)
        {
            return GetAssociation(id, qualifiedName) != null;
        }

        public IUnidirectionalAtomAssociationLink GetAssociation(IIdObject modelId, QualifiedName qualifiedName)
        {
            // Uses the same two-step check as GetCollectionUri, so a name found only under another
            // model still ends as null through the default pair.
            if (associationDictionary.ContainsKey(modelId) &&
                associationDictionary.Values.Any(p => p.ContainsKey(qualifiedName)))
            {
                return associationDictionary[modelId].FirstOrDefault(p => p.Key == qualifiedName).Value;
            }

            return null;
        }

        public IList<IAtomAssociationLinkBase> GetAllAssociations(IIdObject modelId)
        {
            // The links are copied into a new list, so callers may change it without touching the
            // stored table; an unknown model gives an empty list.
            IList<IAtomAssociationLinkBase> atomAssociationLinks = new List<IAtomAssociationLinkBase>();

            if (associationDictionary.ContainsKey(modelId))
            {
                if (associationDictionary.TryGetValue(modelId,
                                                      out IDictionary<QualifiedName, IUnidirectionalAtomAssociationLink>
                                                          collection))
                {
                    foreach (var associationLink in collection)
                    {
                        atomAssociationLinks.Add(associationLink.Value);
                    }
                }
            }

            return atomAssociationLinks;
        }

        public void Remove(IIdObject serviceObject)
        {
            hirarchyDictionary.Remove(serviceObject);
            associationDictionary.Remove(serviceObject);
        }
        
        public void Reset()
        {
            this.hirarchyDictionary.Clear();
            this.associationDictionary.Clear();
        }

        public void AddUris(IIdObject modelId, SimpleSyndicationItem childNameCollection)
        {
            // A null model id or a null item is ignored without error.
            if ((modelId != null) && (childNameCollection != null))
            {
                foreach (var link in childNameCollection.Links)
                {
                    // Feed links become child collection URIs; association links are turned into
                    // link objects and are kept only when Create returns one.
                    if (link.MediaType == AtomMediaTypes.ContentTypeAtomFeed)
                    {
                        AddUris(modelId, link.Qname, link.Uri);
                    }

                    if (link.MediaType == AtomMediaTypes.ContentTypeApplicationXmlAssociations)
                    {
                        var atomAssociationLink = new KeyValuePair<QualifiedName, IUnidirectionalAtomAssociationLink>(link.Qname, UnidirectionalAtomAssociationLink.Create(link));

                        if (atomAssociationLink.Value != null)
                        {
                            this.AddAssociations(modelId, atomAssociationLink);
                        }
                    }
                }
            }
        }

        private void AddAssociations(IIdObject modelId, KeyValuePair<QualifiedName, IUnidirectionalAtomAssociationLink> atomAssociationLink)
        {
            if (!associationDictionary.ContainsKey(modelId))
            {
                associationDictionary.Add(modelId, new Dictionary<QualifiedName, IUnidirectionalAtomAssociationLink>());
            }

            // The first entry wins: a name that is already present, or the same link already
            // stored under another name, is skipped.
            if (!associationDictionary[modelId].ContainsKey(atomAssociationLink.Key) &&
                !associationDictionary[modelId].Values.Contains(atomAssociationLink.Value))
            {
                associationDictionary[modelId].Add(atomAssociationLink);
            }
        }

        private void AddUris(IIdObject modelId, QualifiedName qname, string uri)
        {
            if (!hirarchyDictionary.ContainsKey(modelId))
            {
                hirarchyDictionary.Add(modelId, new Dictionary<QualifiedName, string>());
            }

            // Example: adding (A, "/x") and then (B, "/x") keeps only A, because the URI is
            // already stored; adding (A, "/y") afterwards is also dropped, because the name A is
            // taken.
            if (!hirarchyDictionary[modelId].ContainsKey(qname) &&
                !hirarchyDictionary[modelId].Values.Contains(uri))
            {
                hirarchyDictionary[modelId].Add(qname, uri);
            }
        }
    }
}
