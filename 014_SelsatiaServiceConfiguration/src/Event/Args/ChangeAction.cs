/*
 * Names the three change kinds, create, update and delete, as an enum numbered from zero.
 */
namespace Selsatia.Service.Configuration.Event.Args
{
    public enum ChangeAction
    {
        Create,
        Update,
        Delete
    }
}
