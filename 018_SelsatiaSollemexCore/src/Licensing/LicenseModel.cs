/*
 * Parsed license data that also carries the raw file through its FileModel base. The constructor
 * stores each value as given, except the MAC text, which it wraps in a MacAddress. The localized
 * names dictionary is kept by reference, so later changes to it by the caller show here. IsMatch
 * tells whether another license covers the same vendor, domain and feature.
 */
namespace Selsatia.Sollemex.Core.Licensing
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Universal.Model;

    public class LicenseModel : FileModel, ILicenseModel
    {
        public LicenseModel(IIdObject idObject, string uuid, byte[] data, string vendor, string domain, string target, string feature, DateTime? validTo, string mac, DateTime? creationDate, string configurationHint, Dictionary<string, string> localizedNames)
            : base(idObject)
        {
            this.Uuid = uuid;
            this.Data = data;
            this.Vendor = vendor;
            this.Domain = domain;
            this.Target = target;
            this.Feature = feature;
            this.ValidTo = validTo;
            // A MacAddress is built even when mac is null or empty, so the factory's MAC rule
            // checks its ToString result rather than null.
            this.Mac = new MacAddress(mac);
            this.CreationDate = creationDate;
            this.ConfigurationHint = configurationHint;
            this.LocalizedName = localizedNames;
        }

        public string Uuid { get; }

        public string Vendor { get; }

        public string Domain { get; }

        public string Target { get; }

        public string Feature { get; }

        public DateTime? ValidTo { get; }

        public MacAddress Mac { get; }

        public DateTime? CreationDate { get; }

        public string ConfigurationHint { get; }

        public Dictionary<string, string> LocalizedName { get; }

        public bool IsMatch(ILicenseInformation license)
        {
            // Uses ordinal, case-sensitive string equality and ignores Target, Mac, Uuid and
            // dates, so two licenses for different devices can match. A null Vendor, Domain or
            // Feature on this instance throws NullReferenceException.
            return this.Vendor.Equals(license.Vendor)
                && this.Domain.Equals(license.Domain)
                && this.Feature.Equals(license.Feature);
        }
    }
}
