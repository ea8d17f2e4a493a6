/*
 * A key and value string pair for a setup channel parameter.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageSetupChannelParameter
  {
    string Key { get; }

    string Value { get; }
  }
}
