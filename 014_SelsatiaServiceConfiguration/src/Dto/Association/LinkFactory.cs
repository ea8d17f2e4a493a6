/*
 * Turns an IAssociation from the data layer into an ILink DTO. It builds a link end for each of
 * the first two association ends and derives a self URL. To find that URL, it searches the data
 * model collections at each end for the association collection whose uid matches the association.
 */
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Dto;
using Selsatia.Service.Configuration.Service.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Service.Configuration.Dto.Association
{
    public class LinkFactory : ILinkFactory
    {
        private readonly ILinkEndFactory linkEndFactory;
        private readonly IEntityKeyFactory entityKeyFactory;
        private readonly IDataModelService dataModelService;

        public LinkFactory(ILinkEndFactory linkEndFactory, IEntityKeyFactory entityKeyFactory,
            IDataModelService dataModelService)
        {
            this.linkEndFactory = linkEndFactory;
            this.dataModelService = dataModelService;
            this.entityKeyFactory = entityKeyFactory;
        }

        /// <summary>
        /// The association needs at least two ends, or ElementAt throws
        /// ArgumentOutOfRangeException; any ends after the second are ignored. End ids go through
        /// CreateDtoId, while the association's own Id.Value is passed unchanged.
        /// </summary>
        public ILink Create(IAssociation association)
        {
            var end1 = association.Ends.ElementAt(0);
            var end2 = association.Ends.ElementAt(1);

            var linkEnd1Uri = new RestUri(end1.Uri, UriKind.RelativeOrAbsolute);
            var linkEnd2Uri = new RestUri(end2.Uri, UriKind.RelativeOrAbsolute);

            return new Link(
                  this.linkEndFactory.Create(linkEnd1Uri, this.entityKeyFactory.CreateDtoId(end1.Id.Value), end1.SortIndex),
                  this.linkEndFactory.Create(linkEnd2Uri, this.entityKeyFactory.CreateDtoId(end2.Id.Value), end2.SortIndex),
                  this.GenerateSelfUrl(association, linkEnd1Uri, linkEnd2Uri),
                  association.Id.Value,
                  association.AssociationId,
                  association.Removable);
        }

        /// <summary>
        /// The first end is tried before the second, and the first matching association collection
        /// wins. If neither end's collection has a child matching the association uid, the result
        /// is an empty relative URI.
        /// </summary>
        private RestUri GenerateSelfUrl(IAssociation association, params RestUri[] ends)
        {
            foreach (var uri in ends)
            {
                IDataModel model = this.dataModelService.Get(uri);
                ICollection collection = model.GetCollection(uri.OriginalString);
                
                if (collection.Children != null)
                {
                    AssociationCollection associationCollection =
                        collection.Children.OfType<AssociationCollection>().FirstOrDefault(c =>
                                c.AssociatonUid.Equals(association.AssociationId));

                    if (associationCollection != null)
                    {
                        // Only the text after the last colon of the association id becomes the
                        // final segment. For example, an id of "a:b:42" appends "42" after the
                        // collection's UriPart.
                        return uri.Append(associationCollection.UriPart).AppendId(association.Id.Value.Split(':').Last());
                    }
                }
            }

            return new RestUri(string.Empty, UriKind.Relative);
        }
    }
}
