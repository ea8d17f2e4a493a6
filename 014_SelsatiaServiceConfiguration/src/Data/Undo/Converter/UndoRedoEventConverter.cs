/*
 * Translates one undo/redo change record into the resource-changed event args that describe it,
 * choosing the handling by the record's category. Entity and file records yield one event, or a
 * delete-plus-create pair when an update moved the entity to a different parent. Association
 * records yield one association event built from a link made by the injected link factory.
 * ConvertToChangeAction maps the undo log's Action to ChangeAction and throws for any other value.
 */
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using System;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Data.Undo.Converter
{
    /// <summary>
    /// converts undoRedoEvents to eventArgs Collection
    /// </summary>
    public class UndoRedoEventConverter : IChangeInfoConverter
    {
        private ILinkFactory linkFactory;

        /// <summary>
        /// Default ctor
        /// </summary>
        /// <param name="linkFactory">the link factory</param>
        public UndoRedoEventConverter(ILinkFactory linkFactory)
        {
            this.linkFactory = linkFactory;
        }

        /// <summary>converts the undoRedoEvents into CollectionChangedEventArgs</summary>
        /// <returns>Enumeration of Eventargs</returns>
        public IEnumerable<ResourceChangedEventArgs> Convert(IChangeInfo changeInfo, DateTime changedTime)
        {
            // Stays empty when the category matches no case, or when an Entity or File change is
            // neither an insert/delete nor an update change info, so callers receive an empty
            // list rather than null.
            IList<ResourceChangedEventArgs> retVal = new List<ResourceChangedEventArgs>();
            switch (changeInfo.Category)
            {
                case EntityCategory.Entity:
                case EntityCategory.File:
                {
                    // Insert and delete records carry their own id, URL and etag, so the event
                    // uses them directly together with the record's action.
                    var insertChangeInfo = changeInfo as InsertDeleteEntityChangeInfo;
                    if (insertChangeInfo != null)
                    {
                        var eventArgsBuilder = new EntityChangedEventArgsBuilder();
                        eventArgsBuilder
                            .WithAction(insertChangeInfo.Id, insertChangeInfo.Url, ConvertToChangeAction(changeInfo.Action))
                            .WithChangedTime(changedTime)
                            .WithEtag(insertChangeInfo.Etag);

                        retVal = new List<ResourceChangedEventArgs> { (ResourceChangedEventArgs)eventArgsBuilder.Build() };
                    }

                    var updateChangeInfo = changeInfo as UpdateEntityChangeInfo;
                    if (updateChangeInfo != null)
                    {
                        // True when exactly one of the parents is null, or both are set but not
                        // equal, meaning the update moved the entity. For example, a change from
                        // parent P1 to P2, or from P1 to none, takes this branch; P1 to P1 does
                        // not.
                        if (updateChangeInfo.NewEntity.ParentId == null && updateChangeInfo.OldEntity.ParentId != null || updateChangeInfo.NewEntity.ParentId != null && updateChangeInfo.OldEntity.ParentId == null || (updateChangeInfo.NewEntity.ParentId != null && updateChangeInfo.OldEntity.ParentId != null && !updateChangeInfo.NewEntity.ParentId.Equals(updateChangeInfo.OldEntity.ParentId)))
                        {
                            // A move is reported as a Delete of the old id and URL, with the old
                            // version as etag, followed by a Create of the new ones, regardless of
                            // the record's own action.
                            var deleteArgsBuilder = new EntityChangedEventArgsBuilder().WithAction(updateChangeInfo.OldEntity.Id, RestUri.FromUri(updateChangeInfo.OldEntity.Url), ChangeAction.Delete).WithChangedTime(changedTime).WithEtag(updateChangeInfo.OldEntity.Version.Value);
                            var insertArgsBuilder = new EntityChangedEventArgsBuilder().WithAction(updateChangeInfo.NewEntity.Id, RestUri.FromUri(updateChangeInfo.NewEntity.Url), ChangeAction.Create).WithChangedTime(changedTime).WithEtag(updateChangeInfo.NewEntity.Version.Value);

                            retVal = new List<ResourceChangedEventArgs> { (ResourceChangedEventArgs)deleteArgsBuilder.Build(), (ResourceChangedEventArgs)insertArgsBuilder.Build() };
                        }
                        else
                        {
                            // Same parent: one event for the new entity, with the record's action
                            // mapped and the new version as etag.
                            var eventArgsBuilder = new EntityChangedEventArgsBuilder();
                            eventArgsBuilder
                                .WithAction(updateChangeInfo.NewEntity.Id, RestUri.FromUri(updateChangeInfo.NewEntity.Url), ConvertToChangeAction(changeInfo.Action))
                                .WithChangedTime(changedTime)
                                .WithEtag(updateChangeInfo.NewEntity.Version.Value);

                            retVal = new List<ResourceChangedEventArgs> { (ResourceChangedEventArgs)eventArgsBuilder.Build() };
                        }
                    }

                    break;
                }

                case EntityCategory.Assoc:
                    // This is a direct cast, so an Assoc record of any other type throws
                    // InvalidCastException instead of yielding an empty list.
                    var associationChangeInfo = (AssociationChangeInfo)changeInfo;
                    // The association event carries no etag; only the link, the action and the
                    // time are set.
                    var link = linkFactory.Create(associationChangeInfo.AssociationLink);
                    var assocEventArgsBuilder = new AssociationChangedEventArgsBuilder()
                        .WithAction(link, ConvertToChangeAction(changeInfo.Action))
                        .WithChangedTime(changedTime);

                    retVal = new List<ResourceChangedEventArgs> { (ResourceChangedEventArgs)assocEventArgsBuilder.Build() };
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Maps Insert to Create and passes Update and Delete through; any other action throws
        /// ArgumentException, which escapes Convert.
        /// </summary>
        private ChangeAction ConvertToChangeAction(Action action)
        {
            switch (action)
            {
                case Action.Update:
                    return ChangeAction.Update;
                case Action.Insert:
                    return ChangeAction.Create;
                case Action.Delete:
                    return ChangeAction.Delete;
                default:
                    throw new ArgumentException($"Action {action} can not converted to {typeof(ChangeAction)}", nameof(action));
            }
        }
    }
}
