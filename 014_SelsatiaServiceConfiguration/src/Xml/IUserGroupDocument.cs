/*
 * Describes a user group document with a settable flag for whether it can be removed.
 */
namespace Selsatia.Service.Configuration.Xml
{
    public interface IUserGroupDocument : IDocument
    {
        bool Removable { get; set; }
    }
}
