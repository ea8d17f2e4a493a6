using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Localized names for data points, value types and subtypes.
   /// </summary>
   public interface IDefinitionsNameProvider
   {
      /// <summary>
      /// Provides the localized datapoint name for a URN.
      /// Should only be used for resource urn.
      /// </summary>
      /// <param name="dataPointUrn"></param>
      /// <param name="packageId"></param>
      /// <returns></returns>
      string GetLocalizedDataPointName(string dataPointUrn, string packageId);

      /// <summary>
      /// Provides the localized ValueType name for a URN.
      /// Should only be used for resource urn.
      /// </summary>
      /// <param name="valueTypeUrn"></param>
      /// <param name="packageId"></param>
      /// <returns></returns>
      string GetLocalizedValueTypeName(string valueTypeUrn, string packageId);

      /// <summary>
      /// Provides the localized ValueSubType name for a URN.
      /// Should only be used for resource urn.
      /// </summary>
      /// <param name="subtypeUrn"></param>
      /// <param name="packageId"></param>
      /// <returns></returns>
      string GetLocalizedValueSubTypeName(string subtypeUrn, string packageId);

      /// <summary>
      /// Provides the localized datapoint name for the DataPointUrn.
      /// </summary>
      /// <param name="dataPointUrn"></param>
      /// <param name="hostObject"></param>
      /// <returns></returns>
      Task<string> GetLocalizedDataPointNameAsync(string dataPointUrn, IServiceObject hostObject);

      /// <summary>
      /// Provides the localized value type name for the ValueTypeUrn.
      /// </summary>
      /// <param name="valueTypeUrn"></param>
      /// <param name="hostObject"></param>
      /// <returns></returns>
      Task<string> GetLocalizedValueTypeNameAsync(string valueTypeUrn, IServiceObject hostObject);

      /// <summary>
      /// Provides the localized subtypeName for the SubtypeUrn.
      /// </summary>
      /// <param name="subtypeUrn"></param>
      /// <param name="hostObject"></param>
      /// <returns></returns>
      Task<string> GetLocalizedValueSubtypeNameAsync(string subtypeUrn, IServiceObject hostObject);

      /// <summary>
      /// Provides the localized datapoint name for the DataPointModel.
      /// </summary>
      /// <param name="dataPointModel"></param>
      /// <returns></returns>
      Task<string> GetLocalizedDataPointNameAsync(IDataPointModel dataPointModel);

      /// <summary>
      /// Provides the localized datapoint name for the DataPointModel.
      /// </summary>
      /// <param name="channelModel"></param>
      /// <param name="dataPointModel"></param>
      /// <returns></returns>
      Task<string> GetLocalizedChannelDataPointNameAsync(IChannelModel channelModel, IDataPointModel dataPointModel);

      /// <summary>
      /// Gets text from a URN without a localization lookup.
      /// </summary>
      string ExtractTextFromUrn(string urn);

   }
}
