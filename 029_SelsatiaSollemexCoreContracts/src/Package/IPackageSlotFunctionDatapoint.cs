/*
 * Maps a source datapoint name to a target datapoint name for a slot function.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageSlotFunctionDatapoint
  {
    string SourceName { get; }

    string TargetName { get; }
  }
}
