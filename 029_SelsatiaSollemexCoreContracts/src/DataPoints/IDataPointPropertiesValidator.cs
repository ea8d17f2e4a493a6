namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Checks names of data points within one channel.
   /// </summary>
   public interface IDataPointPropertiesValidator
   {
      /// <summary>
      /// Gets wether name already exists within the channel.
      /// </summary>
      /// <param name="dataPointModel"></param>
      /// <param name="name"></param>
      /// <returns></returns>
      bool DataPointNameAlreadyExists(IDataPointModel dataPointModel, string name);
   }
}
