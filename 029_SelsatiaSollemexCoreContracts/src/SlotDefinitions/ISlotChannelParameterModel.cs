namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotChannelParameterModel
   {
      /// <summary>
      /// Specifies the parameter set name of the parameter.
      /// </summary>
      string          Set { get; }
      /// <summary>
      /// Specifies the id (reference) of the parameter. Most times it is the datapoint number.
      /// </summary>
      string          Id { get; }
      /// <summary>
      /// Specifies the value the parameter should have when selection this channel.
      /// </summary>
      string          Value { get; }
   }
}
