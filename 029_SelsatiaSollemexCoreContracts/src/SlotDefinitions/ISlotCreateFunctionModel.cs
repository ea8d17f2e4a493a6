/*
 * A supported function that also carries an OverChannelId string.
 */
namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotCreateFunctionModel : ISlotSupportedFunctionModel
   {
      string OverChannelId { get; }
   }
}
