/*
 * Parses a version 1 getLicenses reply into a GdsResponseForGetLicenses whose Licenses array holds
 * either raw license data or structured license information. The echoed request is parsed from
 * /response/request. When it implements IGdsRequestToGetLicenses with Raw set, the licenses
 * element is read as Base64 data. Otherwise, including when that cast fails, each licens child is
 * read as a set of named fields. Raw entries that fail to decode are logged and left out.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using System.Collections.Generic;
using System;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;
using ContractRequest = Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses.Parsers {
    public class GdsResponseForGetLicensesParserV1 : GdsResponseParserBaseV1 {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsResponseForGetLicensesParserV1));

        public GdsResponseForGetLicensesParserV1(GdsRequestToGetLicensesSerializerV1 serializer) {
            this.RequestSerializer = serializer;
        }

        protected override IGdsRequestSerializer RequestSerializer { get; }

        public override IGdsResponse Parse(XDocument response) {
            #region Xml Elements
            var licenses = response.XPathSelectElement("/response/licenses");
            #endregion

            var responseRequest = this.RequestSerializer.Parse(response.XPathSelectElement("/response/request"));
            // A second parse of the same element is cast to the getLicenses request interface only
            // to read its Raw flag. The response keeps the first, uncast instance as Request.
            var serializdRequest = this.RequestSerializer.Parse(response.XPathSelectElement("/response/request")) as IGdsRequestToGetLicenses;

            return new GdsResponseForGetLicenses {
                Version = ParserVersion(response.XPathSelectElement("/response/version")),
                Error = ParseError(response.XPathSelectElement("/response/error")),
                Request = responseRequest,
                Licenses = serializdRequest?.Raw ?? false ? ParseRawLicenses(licenses).ToArray() : ParseLicenseInformation(licenses).ToArray()
            };
        }

        private struct XmlTag {
            public const string Licenses = "licenses";
            public const string License = "licens";
            public const string CreationDate = "creationDate";
            public const string Vendor = "vendor";
            public const string Domain = "domain";
            public const string Feature = "feature";
            public const string Name = "name";
            public const string ValidTo = "validTo";
            public const string Target = "target";
            public const string ConfigurationHint = "configurationHint";
            public const string NumberOfInstances = "numberOfInstances";
        }


        /// <summary>
        /// Takes the text of the licens children when at least one exists. Otherwise it splits the
        /// licenses element's own text on commas and drops blank pieces, so two entries with an
        /// empty gap between commas yield two strings. A null licenses element yields nothing.
        /// Decoding is deferred until the caller's ToArray enumerates the sequence.
        /// </summary>
        private IEnumerable<IGdsLicenseBase> ParseRawLicenses(XElement licenses) {
            var list = licenses?.Elements("licens").ToArray() ?? new XElement[0];
            var result = list.Any() ? list.Select(lic => lic.Value).ToArray() : licenses?.Value.Split(',').Where(license => !String.IsNullOrWhiteSpace(license)).ToArray() ?? new string[0];
            foreach (var license in result) {
                if (CreateLicenseData(license, out var data)) yield return data;
            }
        }

        /// <summary>
        /// Decodes one Base64 string. On any exception it logs the input text and the message, sets
        /// result to null and returns false, so ParseRawLicenses skips that entry.
        /// </summary>
        private bool CreateLicenseData(string license, out GdsLicenseData result) {
            try {
                result = new GdsLicenseData {
                    Data = Convert.FromBase64String(license)
                };
                return true;
            }
            catch (Exception ex) {
                Log.Error("Failed to read license from " + license + ".\n" + ex.Message);
                result = null;
                return false;
            }
        }

        private IEnumerable<IGdsLicenseBase> ParseLicenseInformation(XElement licenses) {
            var licensesInformation = licenses?.Elements("licens").ToArray() ?? new XElement[0];
            foreach (var license in licensesInformation) {
                // Dates use DateTime.TryParse with the current culture and fall back to
                // DateTime.MinValue when missing or unparseable. NumberOfInstances is parsed with
                // the invariant culture and becomes null instead, so a missing count stays
                // distinguishable from zero.
                var informationLicens = new GdsLicenseInformation {
                    CreationDate = DateTime.TryParse(license.Element(XmlTag.CreationDate)?.Value ?? string.Empty, out DateTime creationDate) ? creationDate : DateTime.MinValue,
                    Vendor = license.Element(XmlTag.Vendor)?.Value,
                    Domain = license.Element(XmlTag.Domain)?.Value,
                    Feature = license.Element(XmlTag.Feature)?.Value,
                    ValidTo = DateTime.TryParse(license.Element(XmlTag.ValidTo)?.Value ?? string.Empty, out DateTime validDate) ? validDate : DateTime.MinValue,
                    Name = ParseNames(license.Element(XmlTag.Name)),
                    Target = license.Element(XmlTag.Target)?.Value,
                    ConfigurationHint = license.Element(XmlTag.ConfigurationHint)?.Value,
                    NumberOfInstances = Int32.TryParse(license.Element(XmlTag.NumberOfInstances)?.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out Int32 i) ? i : (Int32?)null
                };

                yield return informationLicens;
            }
        }

        /// <summary>
        /// Maps each child element's local name to its text, so name children such as en and de
        /// become two entries. A missing name element gives an empty dictionary.
        /// </summary>
        private IDictionary<string, string> ParseNames(XElement name) {
            var returnValue = new Dictionary<string, string>();
            var elementList = name?.Elements().ToArray() ?? new XElement[0];
            foreach (var element in elementList) {
                returnValue.Add(element.Name.LocalName, element.Value);
            }

            return returnValue;
        }
    }
}
