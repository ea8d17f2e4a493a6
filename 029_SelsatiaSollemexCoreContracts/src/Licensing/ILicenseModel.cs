/*
 * License model combining ILicenseInformation, IFileModel and IServiceObject, adding uuid, target,
 * MAC address, hint and a localized name map.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System;
    using System.Collections.Generic;


    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Model;

    public interface ILicenseModel : ILicenseInformation, IFileModel, IServiceObject
    {
        string Uuid { get; }

        string Target { get; }

        /// <summary>
        /// ValidTo and CreationDate are nullable, so either may be absent.
        /// </summary>
        DateTime? ValidTo { get; }

        MacAddress Mac { get; }

        DateTime? CreationDate { get; }

        string ConfigurationHint { get; }

        Dictionary<string, string> LocalizedName { get; }
    }
}
