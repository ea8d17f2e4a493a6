/*
 * Result of IPasswordCheck.Execute; Authorized reports whether access is granted.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    public interface IPasswordResult
    {
        bool Authorized { get; }
    }
}
