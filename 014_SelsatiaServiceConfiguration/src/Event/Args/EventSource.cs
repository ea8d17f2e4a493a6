/*
 * Lists three event origins; UndoRedo is declared first, so it is zero and is what
 * default(EventSource) gives, not NotSet.
 */
namespace Selsatia.Service.Configuration.Event.Args
{
    public enum EventSource
    {
        UndoRedo,NotSet,User
    }
}
