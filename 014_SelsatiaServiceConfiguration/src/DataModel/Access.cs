/*
 * Access level that an IEntityCollection reports: read, write or both.
 */
namespace Selsatia.Service.Configuration.DataModel
{
    public enum Access
    {
        Read,
        Write,
        ReadWrite
    }
}
