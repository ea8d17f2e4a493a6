/*
 * Pairs a source name with a target name for a slot function datapoint.
 */
namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotFunctionDatapointModel
   {
      string          SourceName { get; }
      string          TargetName { get; }
   }
}
