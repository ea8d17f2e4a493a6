/*
 * Builds an in-memory navigation model of REST resource collections from an embedded XML resource
 * and answers questions about resource URIs against it. RestDataModelInstance parses the top-level
 * EntityCollection elements into a dictionary keyed by QualifiedName, and the Association elements
 * into two-ended AssociationTables keyed by Uid. Each EntityCollection recursively parses its own
 * nested EntityCollection and AssociationCollection children. Queries split a URI into its
 * collection-name segments and push them onto a stack with the first segment on top. They then pop
 * segments one by one to walk down the tree from the matching top-level collection, and
 * association checks consult the tables to find which collections sit on the opposite end from a
 * given collection.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Service.RestDataModel
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml.Linq;
   using Contracts;
   using Universal.Converter;
   using Universal.Infrastructure;
   using Universal.Types;

   /// <summary>
   /// Describes a named collection reachable through an association; its QualifiedName is converted
   /// from the string form once, at construction.
   /// </summary>
   public class AssociationCollection : IAssociationCollection
   {
      private static readonly QualifiedNameConverter QualifiedNameConverter = new QualifiedNameConverter();

      /// <summary>
      /// Used for AssociationCollection XML elements; it adds the AssociationUid, which is the key
      /// EntityHasAssociation uses to look up the matching AssociationTable.
      /// </summary>
      public AssociationCollection(string uid,
                                   string associationUid,
                                   string qualifiedName,
                                   string entityType,
                                   string uriPart)
         : this(uid, qualifiedName, uriPart)
      {
         AssociationUid = associationUid;
      }

      /// <summary>
      /// Also used by EntityCollection, which passes no association Uid, so AssociationUid stays
      /// null for entity collections.
      /// </summary>
      internal AssociationCollection(string uid, string qualifiedName, string uriPart)
      {
         Uid            = uid;
         QualifiedName  = (QualifiedName)QualifiedNameConverter.ConvertFrom(qualifiedName);
         UriPart        = uriPart;
      }
      
      public string AssociationUid { get; }

      public QualifiedName QualifiedName { get; }

      public string Uid { get; }

      public string UriPart { get; }
   }

   /// <summary>
   /// A node in the collection tree that inherits Uid, QualifiedName and UriPart and adds its child
   /// entity collections and its association collections, both read from the same XML element.
   /// </summary>
   public class EntityCollection : AssociationCollection, IEntityCollection
   {
      private static readonly QualifiedNameConverter QualifiedNameConverter = new QualifiedNameConverter();

      /// <summary>
      /// Direct child entity collections keyed by QualifiedName; the indexer uses them to descend
      /// one URI segment.
      /// </summary>
      private readonly IDictionary<QualifiedName, EntityCollection> entityCollections;

      public EntityCollection(string uid,
                              string qualifiedName,
                              string entityType,
                              string uriPart,
                              XElement entityCollectionXml)
         : base(uid, qualifiedName, uriPart)
      {
         // Recurses: CreateEntityCollections builds a new EntityCollection for each nested
         // EntityCollection element, and each of those parses its own children, so the whole
         // subtree is built here. Only direct child elements are read at each level.
         entityCollections        = RestDataModelInstance.CreateEntityCollections(entityCollectionXml);
         // Copied into a List so the lazy iterator from CreateAssociationCollections runs once and
         // the same instances are returned on every enumeration.
         AssociationCollections   = new List<AssociationCollection>(RestDataModelInstance.CreateAssociationCollections(entityCollectionXml));
         EntityType               = entityType;
      }

      public string EntityType { get; }

      public IEnumerable<IAssociationCollection> AssociationCollections { get; set; }

      /// <summary>
      /// Returns null rather than throwing for an unknown name, so callers can chain lookups with
      /// ?. and test the result for null.
      /// </summary>
      public IEntityCollection this[QualifiedName qualifiedName]
      {
         get
         {
            if (entityCollections.ContainsKey(qualifiedName))
            {
               return entityCollections[qualifiedName];
            }

            return null;
         }
      }

      /// <summary>
      /// Linear search that returns the first association collection whose QualifiedName equals the
      /// argument, or null if none does.
      /// </summary>
      public IAssociationCollection GetAssociationCollections(QualifiedName qualifiedName)
      {
         return AssociationCollections.FirstOrDefault(ac => ac.QualifiedName.Equals(qualifiedName));
      }

      /// <summary>
      /// Renders the collection as its QualifiedName converted back to a string.
      /// </summary>
      public override string ToString()
      {
         return QualifiedNameConverter.ConvertToString(QualifiedName);
      }
   }

   public class RestDataModelInstance : IRestDataModel
   {
      internal static readonly XNamespace SelsatiaNamespace = XmlNamespace.Configuration;

      private static readonly QualifiedNameConverter QualifiedNameConverter = new QualifiedNameConverter();
      
      /// <summary>
      /// Holds only the top-level collections; every URI lookup starts from one of these and
      /// descends through EntityCollection indexers.
      /// </summary>
      private IDictionary<QualifiedName, EntityCollection> entityCollections;

      /// <summary>
      /// Parses the whole model eagerly from the embedded resource string, so each instance
      /// rebuilds the tree and the tables; a malformed resource makes XElement.Parse throw here.
      /// </summary>
      public RestDataModelInstance()
      {
         ParseRestDataModelXml(XElement.Parse(NotTranslatedResources.Resources.Selsatia_Service_RestDataModel));
      }

      /// <summary>
      /// Keyed by the Uid attribute of each Association element; the AssociationUid values of
      /// association collections are looked up here.
      /// </summary>
      internal IDictionary<string, AssociationTable> AssociationTables { get; set; }

      public EntityCollection this[QualifiedName qualifiedName]
      {
         get
         {
            if (entityCollections.ContainsKey(qualifiedName))
            {
               return entityCollections[qualifiedName];
            }

            return null;
         }
      }

      /// <summary>
      /// Walks the model's URI to find the association collection named targetQualifiedName and
      /// returns its UriPart, or null when none is found.
      /// </summary>
      public string GetUriPart(IServiceObject model, QualifiedName targetQualifiedName)
      {
         var associationCollection = GetAssociationCollection(model, targetQualifiedName);

         return associationCollection?.UriPart;
      }

      public string GetAssociationUid(IServiceObject model, QualifiedName targetQualifiedName)
      {
         var associationCollection = GetAssociationCollection(model, targetQualifiedName);

         return associationCollection?.AssociationUid;
      }

      /// <summary>
      /// True when the collection addressed by the model's URI has either a child entity collection
      /// or an association collection named qualifiedName. The first URI segment is resolved here
      /// against the top-level collections, and the private overload walks the rest.
      /// </summary>
      public bool HasUriPart(IServiceObject model, QualifiedName qualifiedName)
      {
         Stack<string> uriStack = new Stack<string>(GetUriParts(model.Id.UriString).Reverse());
         var current = QualifiedNameConverter.ConvertFrom(uriStack.Pop());

         if (current != null)
         {
            IEntityCollection currentCollection = this[(QualifiedName)current];

            return HasUriPart(uriStack, current, (IEntityCollection)currentCollection, qualifiedName);
         }

         return false;
      }

      /// <summary>
      /// Resolves the parent URI down to its collection, then checks two things: whether the
      /// child's last collection segment is a direct child of that collection, or whether the
      /// child's collection lies on the far end of one of the parent's associations. For a child
      /// URI "A/1/B/2", the direct-child test uses B, and the association test resolves the path A
      /// then B.
      /// </summary>
      public bool EntityHasChildOrAssociation(IIdObject parent, IIdObject child)
      {
         IEnumerable<string> allParentUris = GetUriParts(parent.UriString);
         var allChildUris = GetUriParts(child.UriString).ToArray();

         Stack<QualifiedName> parentUriStack =
            new Stack<QualifiedName>(allParentUris.Select(up => (QualifiedName)QualifiedNameConverter.ConvertFrom(up)).Reverse());

         Stack<QualifiedName> childUriStack =
            new Stack<QualifiedName>(allChildUris.Select(up => (QualifiedName)QualifiedNameConverter.ConvertFrom(up)).Reverse());

         QualifiedName childQualifiedName = (QualifiedName)QualifiedNameConverter.ConvertFrom(allChildUris.LastOrDefault());

         QualifiedName current = parentUriStack.Pop();
         EntityCollection currentCollection = this[current];

         return EntityHasChildOrAssociation((IEntityCollection)currentCollection, parentUriStack, childQualifiedName, childUriStack);
      }

      /// <summary>
      /// Descends one segment at a time from the top-level collection. Segments that do not convert
      /// to a QualifiedName are skipped, and once a lookup returns null the result stays null for
      /// the rest of the walk.
      /// </summary>
      public IEntityCollection GetEntityCollection(string modelUri)
      {
         Stack<string> uriStack = new Stack<string>(GetUriParts(modelUri).Reverse());

         IEntityCollection result = null;
         var current = QualifiedNameConverter.ConvertFrom(uriStack.Pop());

         if (current is QualifiedName name)
         {
            result = this[name];
            while (uriStack.Any())
            {
               var up = uriStack.Pop();
               var qualifiedName = QualifiedNameConverter.ConvertFrom(up);
               if (qualifiedName is QualifiedName name2)
               {
                  result = result?[name2];
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Lazy: elements are read only when the result is enumerated, which the EntityCollection
      /// constructor does once by copying it into a List.
      /// </summary>
      internal static IEnumerable<AssociationCollection> CreateAssociationCollections(XElement root)
      {
         foreach (var entityCollectionXml in root.Elements(SelsatiaNamespace + "AssociationCollection"))
         {
            yield return CreateAssociationCollectionInstance(entityCollectionXml);
         }
      }

      /// <summary>
      /// Dictionary.Add throws ArgumentException if two sibling EntityCollection elements share a
      /// QualifiedName.
      /// </summary>
      internal static IDictionary<QualifiedName, EntityCollection> CreateEntityCollections(XElement root)
      {
         var entityCollections = new Dictionary<QualifiedName, EntityCollection>();
         foreach (var entityCollectionXml in root.Elements(SelsatiaNamespace + "EntityCollection"))
         {
            var entityCollection = CreateEntityCollectionInstance(entityCollectionXml);
            entityCollections.Add(entityCollection.QualifiedName, entityCollection);
         }

         return entityCollections;
      }

      /// <summary>
      /// Uses the same stack layout as the other walkers: the first URI segment ends up on top and
      /// pops first.
      /// </summary>
      private static Stack<QualifiedName> GetStack(string uriString)
      {
         return new Stack<QualifiedName>(GetUriParts(uriString).Select(up => (QualifiedName)QualifiedNameConverter.ConvertFrom(up)).Reverse());
      }

      /// <summary>
      /// Dictionary.Add throws ArgumentException if two Association elements share a Uid.
      /// </summary>
      private static IDictionary<string, AssociationTable> CreateAssociationTables(XElement root)
      {
         var associationTables = new Dictionary<string, AssociationTable>();
         foreach (var associationTablesXml in root.Elements(SelsatiaNamespace + "Association"))
         {
            var associationTable = CreateAssociationTableInstance(associationTablesXml);
            associationTables.Add(associationTable.Uid, associationTable);
         }

         return associationTables;
      }

      private static AssociationCollection CreateAssociationCollectionInstance(XElement entityCollectionXml)
      {
         return new AssociationCollection((string)entityCollectionXml.Attribute("Uid"),
                                          (string)entityCollectionXml.Attribute("AssociationUid"),
                                          (string)entityCollectionXml.Attribute("QualifiedName"),
                                          (string)entityCollectionXml.Attribute("EntityType"),
                                          (string)entityCollectionXml.Attribute("UriPart"));
      }

      private static EntityCollection CreateEntityCollectionInstance(XElement entityCollectionXml)
      {
         return new EntityCollection((string)entityCollectionXml.Attribute("Uid"),
                                     (string)entityCollectionXml.Attribute("QualifiedName"),
                                     (string)entityCollectionXml.Attribute("EntityType"),
                                     (string)entityCollectionXml.Attribute("UriPart"),
                                     entityCollectionXml);
      }

      /// <summary>
      /// Each End child element becomes an End; the AssociationTable constructor uses only the
      /// first two.
      /// </summary>
      private static AssociationTable CreateAssociationTableInstance(XElement associationTableXml)
      {
         return new AssociationTable((string)associationTableXml.Attribute("Uid"),
                                     CreateAssociationEnds(associationTableXml.Elements(SelsatiaNamespace + "End")).ToList());
      }

      private static IEnumerable<AssociationTable.End> CreateAssociationEnds(IEnumerable<XElement> elements)
      {
         foreach (var associationEnd in elements)
         {
            yield return new AssociationTable.End(associationEnd);
         }
      }

      /// <summary>
      /// Keeps the segments at even positions, which callers treat as collection names, and drops
      /// the ones between them. For "A/1/B/2" the result is A and B. Callers reverse this sequence
      /// before building a Stack so that the first segment pops first.
      /// </summary>
      private static IEnumerable<string> GetUriParts(string uri)
      {
         return uri.Split('/').Where((value, index) => index % 2 == 0);
      }

      /// <summary>
      /// Pops the first segment to pick the top-level collection, then lets the recursive overload
      /// search the deeper collections along the URI for an association collection named
      /// targetQualifiedName.
      /// </summary>
      private IAssociationCollection GetAssociationCollection(IServiceObject model, QualifiedName targetQualifiedName)
      {
         Stack<string> uriStack = new Stack<string>(GetUriParts(model.Id.UriString).Reverse());
         var current = QualifiedNameConverter.ConvertFrom(uriStack.Pop());

         if (current != null)
         {
            IEntityCollection currentCollection = this[(QualifiedName)current];

            return GetAssociationCollection(uriStack, (IEntityCollection)currentCollection, targetQualifiedName);
         }

         return null;
      }

      /// <summary>
      /// Pops parent segments and descends one child collection per segment. When the parent path
      /// is exhausted, entityCollection is the parent's own collection and the child test runs
      /// there. The || short-circuits, so the association check runs only when the child is not a
      /// direct child collection.
      /// </summary>
      private bool EntityHasChildOrAssociation(IEntityCollection entityCollection,
                                               Stack<QualifiedName> parentUriStack,
                                               QualifiedName childQualifiedName,
                                               Stack<QualifiedName> childUriStack)
      {
         if (!parentUriStack.Any())
         {
            return entityCollection[childQualifiedName] != null ||
                   EntityHasAssociation(entityCollection, childUriStack);
         }

         var current = parentUriStack.Pop();

         return EntityHasChildOrAssociation(entityCollection[current], parentUriStack, childQualifiedName, childUriStack);
      }

      /// <summary>
      /// Pops the child's first segment to pick its top-level collection and walks the remaining
      /// segments to the child's own collection. Then, for each association of the parent, it takes
      /// the table end that does not hold the parent's Uid and checks whether that end lists the
      /// child collection's Uid.
      /// </summary>
      private bool EntityHasAssociation(IEntityCollection entityCollection, Stack<QualifiedName> childUriStack)
      {
         var targetUri = childUriStack.Pop();        
         var childCollection = GetEntityCollection(entityCollections[targetUri], childUriStack);

         if (childCollection != null)
         {
            foreach (AssociationCollection associationCollection in entityCollection.AssociationCollections)
            {
               // The AssociationTables indexer throws KeyNotFoundException when an AssociationUid
               // has no matching Association element.
               if (AssociationTables[associationCollection.AssociationUid]
                  .EndWithout(entityCollection.Uid)
                  .ContainsCollection(childCollection.Uid))
               {
                  return true;
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Descends one named child per remaining segment and returns the collection reached once the
      /// stack is empty.
      /// </summary>
      private IEntityCollection GetEntityCollection(IEntityCollection entityCollection, Stack<QualifiedName> childUriStack)
      {
         if (childUriStack.Any())
         {
            var next = childUriStack.Pop();
            return GetEntityCollection(entityCollection[next], childUriStack);
         }

         return entityCollection;
      }

      /// <summary>
      /// At the last segment, it checks both the child entity collections and the association
      /// collections of the collection reached. A segment that does not convert to a QualifiedName
      /// ends the search with false.
      /// </summary>
      private bool HasUriPart(Stack<string> uriStack,
                              object current,
                              IEntityCollection currentCollection,
                              QualifiedName targetQualifiedName)
      {
         if (uriStack.Count == 0)
         {
            return currentCollection?[targetQualifiedName] != null ||
                   currentCollection?.GetAssociationCollections(targetQualifiedName) != null;
         }

         current = QualifiedNameConverter.ConvertFrom(uriStack.Pop());

         if (current == null)
         {
            return false;
         }

         currentCollection = currentCollection[(QualifiedName)current];

         return HasUriPart(uriStack, current, currentCollection, targetQualifiedName);
      }

      /// <summary>
      /// Searches level by level. Each call pops segments until one converts to a QualifiedName,
      /// descends into that child collection, and returns that child's association collection named
      /// targetQualifiedName if there is one; otherwise it recurses on the remaining segments. For
      /// "A/1/B/2/C/3" with A already popped, B's collection is checked first, then C's, and the
      /// result is null once the stack is empty.
      /// </summary>
      private IAssociationCollection GetAssociationCollection(Stack<string> uriStack,
                                                              IEntityCollection currentCollection,
                                                              QualifiedName targetQualifiedName)
      {
         object className;
         if (!uriStack.Any())
         {
            return null;
         }

         do
         {
            string currentUriPart = uriStack.Pop();
            className = QualifiedNameConverter.ConvertFrom(currentUriPart);
         } while (className == null && uriStack.Any());

         IEntityCollection nextCollection = currentCollection[(QualifiedName)className];
         IAssociationCollection assocCollection = nextCollection.GetAssociationCollections(targetQualifiedName);

         return assocCollection ?? GetAssociationCollection(uriStack, nextCollection, targetQualifiedName);
      }

      /// <summary>
      /// Entity collections and association tables are built independently, from the direct
      /// children of the same root.
      /// </summary>
      private void ParseRestDataModelXml(XElement root)
      {
         entityCollections   = CreateEntityCollections(root);
         AssociationTables   = CreateAssociationTables(root);
      }

      /// <summary>
      /// An association between exactly two ends, each listing the Uids of the collections it
      /// holds.
      /// </summary>
      internal class AssociationTable
      {
         /// <summary>
         /// ends must contain at least two items: with fewer, the index access throws, and items
         /// beyond the second are ignored.
         /// </summary>
         public AssociationTable(string uid, IList<End> ends)
         {
            Uid   = uid;
            EndOne   = ends[0];
            EndTwo   = ends[1];
         }

         internal string Uid { get; }

         internal End EndOne { get; }

         internal End EndTwo { get; }

         /// <summary>
         /// Returns the end opposite the one that lists uid. If EndOne lists uid, it returns
         /// EndTwo; otherwise it returns EndOne, including when neither end lists uid. When both
         /// ends list uid, it returns EndTwo.
         /// </summary>
         internal End EndWithout(string uid)
         {
            if (EndOne[uid] != null)
            {
               return EndTwo;
            }

            return EndOne;
         }

         internal class End
         {
            /// <summary>
            /// The collections on one side of an association, keyed by their Uid attribute; a
            /// duplicate Uid within one End makes Add throw.
            /// </summary>
            private readonly IDictionary<string, AssociationEndCollection> collections = new Dictionary<string, AssociationEndCollection>();

            public End(XElement associationEnd)
            {
               foreach (var collection in associationEnd.Elements(SelsatiaNamespace + "Collection"))
               {
                  var key = (string)collection.Attribute("Uid");
                  collections.Add(key, new AssociationEndCollection(key));
               }
            }

            /// <summary>
            /// Returns null for unknown keys; EndWithout and ContainsCollection rely on this.
            /// </summary>
            internal AssociationEndCollection this[string key]
            {
               get
               {
                  if (collections.ContainsKey(key))
                  {
                     return collections[key];
                  }

                  return null;
               }
            }

            internal bool ContainsCollection(string uid)
            {
               return this[uid] != null;
            }

            internal class AssociationEndCollection
            {
               public AssociationEndCollection(string uid)
               {
                  Uid = uid;
               }

               internal string Uid { get; }
            }
         }
      }
   }
}
