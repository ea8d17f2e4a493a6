/*
 * Counts the elements under the data model's child collections at a URI whose qualified-name
 * attribute matches that URI's collection part. It returns -1 when the data model has no child
 * collections there.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;

namespace Selsatia.Sollemex.Models
{
    public class DataModelChildrenCollectionAnalyser : IDataModelChildrenCollectionAnalyser
    {
        private readonly IDataModel dataModel;

        public DataModelChildrenCollectionAnalyser(IDataModel dataModel)
        {
            this.dataModel = dataModel;
        }

        public int GetCount(Uri uri)
        {
            var root = dataModel.ChildrenCollectionsAt(uri);
            if (root == null)
            {
                return -1;
            }
            var qualifiedName = RestUri.FromUri(uri).CollectionPart;

            // Descendants matches at every nesting depth, not only direct children, so nested
            // collections with the same name are counted too.
            return root.Descendants().Count(d => d.Attribute(dataModel.QualifiedNameAttributeName).Value == qualifiedName);
        }
    }
}
