/*
 * Declares triggers that test ResourceChangedEventArgs against their trigger URL, plus two ways to
 * build them. ITriggerCreator builds one from a URL and a recursive flag. ITriggerFactory offers
 * named creators for entity, recursive resource, collection and association triggers, the last
 * also taking an association id string.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger
{
    public interface IResourceChangedEventTrigger
    {
        RestUri TriggerUrl { get; }
        
        bool Match(ResourceChangedEventArgs args);
    }

    public interface ITriggerCreator
    {
        IResourceChangedEventTrigger Create(RestUri url, bool recursive);
    }

    public interface ITriggerFactory
    {
        IResourceChangedEventTrigger CreateEntityTrigger(RestUri url);

        IResourceChangedEventTrigger CreateRecursiveResourceChangedTrigger(RestUri url);

        IResourceChangedEventTrigger CreateCollectionChangedTrigger(RestUri url);

        IResourceChangedEventTrigger CreateAssociationChangedTrigger(RestUri url, string associatonUid);
    }
}
