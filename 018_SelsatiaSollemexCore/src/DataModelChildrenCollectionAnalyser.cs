/*
 * Counts how many child collection entries at a URI share that URI's collection name, using the
 * REST data model loaded from an embedded resource.
 */
namespace Selsatia.Sollemex.Core
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Model;

    public class DataModelChildrenCollectionAnalyser : IDataModelChildrenCollectionAnalyser
    {
        /// <summary>
        /// GetCount returns this when the data model has no children collection for the URI.
        /// </summary>
        private const int Error = -1;

        private readonly IDataModel dataModel;

        public DataModelChildrenCollectionAnalyser(Func<XElement, IDataModel> dataModelCreator)
        {
            this.dataModel = dataModelCreator(XElement.Parse(ConfigurationServiceClient.Properties.Resource.Selsatia_Service_RestDataModel));
        }

        public int GetCount(Uri uri)
        {
            XElement childrenCollection = dataModel.ChildrenCollectionsAt(uri);
            if (childrenCollection == null)
            {
                return Error;
            }

            string qualifiedName = RestUri.FromUri(uri).CollectionPart;

            // Every descendant must carry the qualified-name attribute. Its value is compared
            // exactly with the URI's collection part.
            return childrenCollection
                .Descendants()
                .Count(d => d.Attribute(dataModel.QualifiedNameAttributeName).Value == qualifiedName);
        }

    }
}
