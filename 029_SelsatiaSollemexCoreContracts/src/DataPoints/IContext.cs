namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Common interface for all context types
   /// </summary>
   public interface IContext
   {
      /// <summary>
      /// Called when the data points of the current context change.
      /// </summary>
      void UpdateDataPointsAction();
   }
}
