/*
 * Five built-in user kinds, from plain User to Installer.
 */
namespace Selsatia.Sollemex.Core.Contracts.User.Service
{
    public enum BuildInUserTypes
    {
        User,
        Everyone,
        System,
        Admin,
        Installer
    }
}
