/*
 * Turns data point, value type and value subtype URNs into display names. It asks the localization
 * service for the matching definition and uses its Name, falling back to the text after the URN's
 * last dot. The synchronous lookups are keyed by package id, and the asynchronous ones by a host
 * object. The two paths treat names differently: the synchronous ones treat null, empty and
 * whitespace-only names as missing, while the asynchronous ones treat only null and empty names as
 * missing.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DefinitionsNameProvider : IDefinitionsNameProvider
    {
        private readonly ILocalizationService localizationService;

        public DefinitionsNameProvider(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
        }

        #region Sync Data Point / Value Type / Value Subtype Information Retrieval

        public string GetLocalizedDataPointName(string dataPointUrn, string packageId = null)
        {
            // A null package id skips the service call and yields a null definition, which sends
            // the method straight to the URN fallback.
            var dpDef = packageId == null ? null : this.localizationService.GetDataPointDefinition(packageId, dataPointUrn);
            // A name made only of spaces counts as missing, so the URN text is returned instead.
            return string.IsNullOrWhiteSpace(dpDef?.Name) ? this.ExtractTextFromUrn(dataPointUrn) : dpDef.Name;
        }

        public string GetLocalizedValueTypeName(string valueTypeUrn, string packageId = null)
        {
            var vtDef = packageId == null ? null : this.localizationService.GetValueDefinition(packageId, valueTypeUrn);
            return string.IsNullOrWhiteSpace(vtDef?.Name) ? this.ExtractTextFromUrn(valueTypeUrn) : vtDef.Name;
        }

        public string GetLocalizedValueSubTypeName(string subtypeUrn, string packageId = null)
        {
            var stDef = packageId == null ? null : this.localizationService.GetSubtypeDefinition(packageId, subtypeUrn);
            return string.IsNullOrWhiteSpace(stDef?.Name) ? this.ExtractTextFromUrn(subtypeUrn) : stDef.Name;
        }

        #endregion

        #region Async Data Point / Value Type / Value Subtype Information Retrieval

        public async Task<string> GetLocalizedDataPointNameAsync(string dataPointUrn, IServiceObject hostObject)
        {
            var dpDef = await this.localizationService.GetDataPointDefinitionAsync(hostObject, dataPointUrn);
            // Here a whitespace-only Name is returned as it is. Only a null definition, a null
            // Name or an empty Name falls back to the URN text.
            return !string.IsNullOrEmpty(dpDef?.Name) ? dpDef.Name : this.ExtractTextFromUrn(dataPointUrn);
        }

        public async Task<string> GetLocalizedValueTypeNameAsync(string valueTypeUrn, IServiceObject hostObject)
        {
            var vtDef = await this.localizationService.GetValueDefinitionAsync(hostObject, valueTypeUrn);
            return !string.IsNullOrEmpty(vtDef?.Name) ? vtDef.Name : this.ExtractTextFromUrn(valueTypeUrn);
        }

        public async Task<string> GetLocalizedValueSubtypeNameAsync(string subtypeUrn, IServiceObject hostObject)
        {
            var stDef = await this.localizationService.GetSubtypeDefinitionAsync(hostObject, subtypeUrn);
            return !string.IsNullOrEmpty(stDef?.Name) ? stDef.Name : this.ExtractTextFromUrn(subtypeUrn);
        }

        public Task<string> GetLocalizedDataPointNameAsync(IDataPointModel dataPointModel)
        {
            // The data point model serves as its own host object for the definition lookup.
            return this.GetLocalizedDataPointNameAsync(dataPointModel.Urn, dataPointModel);
        }

        public Task<string> GetLocalizedChannelDataPointNameAsync(IChannelModel channelModel, IDataPointModel dataPointModel)
        {
            // Here the channel, not the data point, is the host object that selects the definitions.
            return this.GetLocalizedDataPointNameAsync(dataPointModel.Urn, channelModel);
        }

        #endregion

        public string ExtractTextFromUrn(string urn)
        {
            // Takes everything after the last dot, compared ordinally. For example,
            // "a.b.Temperature" gives "Temperature". A URN with no dot gives the whole string,
            // since LastIndexOf returns -1 and -1 + 1 is 0. A trailing dot gives an empty string,
            // and null gives null.
            return urn?.Substring(urn.LastIndexOf(".", StringComparison.Ordinal) + 1);
        }
    }
}
