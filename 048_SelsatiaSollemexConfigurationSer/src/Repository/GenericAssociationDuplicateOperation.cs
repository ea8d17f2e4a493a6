/*
 * Builds a copy of an existing association link that joins a new instance and a target object
 * instead of the original ends. Execute finds which end of the original owns the association
 * collection, then works out which of the two new objects exposes that collection in its URI. It
 * makes new members that keep each original end's sort index and category. The creator delegates
 * given at construction produce the members and the link, and the data model answers the URI
 * question.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

using System.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
	internal class GenericAssociationDuplicateOperation : IGenericAssociationDuplicateOperation
	{
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(GenericAssociationDuplicateOperation));

		private readonly IRestDataModel restDataModel;

		private readonly Func<IIdObject, string, EntityType, IBidirectionalAssociationMember> associationMemberCreator;

		private readonly Func<System.Collections.Generic.IEnumerable<IBidirectionalAssociationMember>, IIdObject, IAssociationLink> associationLinkCreator;

		private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();

		public GenericAssociationDuplicateOperation(IRestDataModel restDataModel, Func<IIdObject, string, EntityType, IBidirectionalAssociationMember> associationMemberCreator, Func<System.Collections.Generic.IEnumerable<IBidirectionalAssociationMember>, IIdObject, IAssociationLink> associationLinkCreator)
		{
			this.restDataModel = restDataModel;
			this.associationMemberCreator = associationMemberCreator;
			this.associationLinkCreator = associationLinkCreator;
		}

		public IAssociationLink Execute(IAssociationLink duplicateMe, IServiceObject newInstance, IServiceObject target)
		{
			// The owning end is the member whose id equals the link id's parent. First throws
			// InvalidOperationException if no member matches; the next query does the same if
			// every member is that end.
			IBidirectionalAssociationMember endWhichMatchesTheAssociation = duplicateMe.AssociationMembers.First((IBidirectionalAssociationMember a) => a.IdObject.Id == duplicateMe.Id.GetParentId());
			IBidirectionalAssociationMember associationEnd = duplicateMe.AssociationMembers.First((IBidirectionalAssociationMember end) => end != endWhichMatchesTheAssociation);
			string qualifiedNameExtension = duplicateMe.Id.GetQualifiedNameOfParentCollection();
			System.Tuple<IIdObject, IIdObject> sourceAndTarget = GetSourceAndTarget(newInstance, target, qualifiedNameExtension);
			// Item1 takes the owning end's sort index and category and Item2 the other end's, so
			// both follow the original roles rather than which argument was the new instance.
			IBidirectionalAssociationMember associationMember = associationMemberCreator(sourceAndTarget.Item1, endWhichMatchesTheAssociation.SortIndex, endWhichMatchesTheAssociation.Category);
			IBidirectionalAssociationMember associationMember2 = associationMemberCreator(sourceAndTarget.Item2, associationEnd.SortIndex, associationEnd.Category);
			// The new link's id lies in the owning member's child collection under the same
			// qualified name, mirroring where the original link sat under its parent.
			string childCollectionUri = IdObject.GetChildCollectionUri(associationMember.IdObject.UriString, qualifiedNameExtension);
			return associationLinkCreator(new[]
			{
				associationMember,
				associationMember2
			}, new IdObject(childCollectionUri, null));
		}

		/// <summary>
		/// The new instance is checked first, so if both objects have the URI part, it becomes the
		/// owning side. If neither does, a plain Exception naming the qualified name is thrown.
		/// </summary>
		private System.Tuple<IIdObject, IIdObject> GetSourceAndTarget(IServiceObject newInstance, IServiceObject target, string qualifiedNameExtension)
		{
			QualifiedName qualifiedName = (QualifiedName)qualifiedNameConverter.ConvertFrom(qualifiedNameExtension);
			if (restDataModel.HasUriPart(newInstance, qualifiedName))
			{
				return new System.Tuple<IIdObject, IIdObject>(newInstance.Id, target.Id);
			}
			if (restDataModel.HasUriPart(target, qualifiedName))
			{
				return new System.Tuple<IIdObject, IIdObject>(target.Id, newInstance.Id);
			}
			throw new System.Exception("unable to find correct uri to create association with " + qualifiedNameExtension);
		}
	}
}
