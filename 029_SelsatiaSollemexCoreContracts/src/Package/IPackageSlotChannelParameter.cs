/*
 * A slot channel parameter value, addressed by parameter set and parameter id.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageSlotChannelParameter
  {
    string Set { get; }

    string Id { get; }

    string Value { get; }
  }
}
