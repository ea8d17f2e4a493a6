/*
 * Converts address entities to and from XML for the generic entity parser. Create builds an
 * AddressModel from a syndication item's id and hands it to the base Parse. InternalParse copies
 * each named XML node into the matching address property. Serialize writes the same properties
 * back under the same node names through the interpreter from BeginSerialize, so one address
 * survives a write followed by a read.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Project.Parsing
{
    public class AddressModelParser : EntityParserBase
    {
        public AddressModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        #region Overrides of EntityParserBase

        public override EntityType Category => EntityType.Address;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model takes the syndication item's id and is then filled from the item by the
            // base class.
            var newAddressModel = new AddressModel(syndicationItem.Id);
            Parse(newAddressModel, syndicationItem);
            return newAddressModel;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var addressModel = model as AddressModel;
            // Any model that is not an AddressModel is rejected with this exception, not only a
            // null one.
            if(addressModel == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var xmlInterpreter = BeginSerialize(model);
            xmlInterpreter.SetNode("CustomerId", addressModel.CustomerId);
            xmlInterpreter.SetNode("Title", addressModel.Title);
            xmlInterpreter.SetNode("FirstName", addressModel.FirstName);
            xmlInterpreter.SetNode("LastName", addressModel.LastName);
            xmlInterpreter.SetNode("CompanyName", addressModel.CompanyName);
            xmlInterpreter.SetNode("CompanyPosition", addressModel.CompanyPosition);
            xmlInterpreter.SetNode("Street", addressModel.Street);
            xmlInterpreter.SetNode("HouseNumber", addressModel.HouseNumber);
            xmlInterpreter.SetNode("PostCode", addressModel.PostCode);
            xmlInterpreter.SetNode("City", addressModel.City);
            xmlInterpreter.SetNode("Country", addressModel.Country);
            xmlInterpreter.SetNode("PhoneNumber", addressModel.PhoneNumber);
            xmlInterpreter.SetNode("FaxNumber", addressModel.FaxNumber);
            xmlInterpreter.SetNode("MobilePhoneNumber", addressModel.MobilePhoneNumber);
            xmlInterpreter.SetNode("EmailAddress", addressModel.EmailAddress);

            // The result is the interpreter's whole XML document, after BeginSerialize has set it
            // up for this model.
            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var address = model as AddressModel;
            // This check fails for null and also for any other model type, so the property
            // assignments below never run on a null address.
            if (!(model is AddressModel))
            {
                throw new InvalidOperationException("The address model is null. Can't run the internal parse");
            }

            // These node names match the names written in Serialize. If one of them is renamed in
            // only one method, the round trip breaks for that field.
            address.CustomerId = xmlInterpreter.GetNodeValue("CustomerId");
            address.Title = xmlInterpreter.GetNodeValue("Title");
            address.FirstName = xmlInterpreter.GetNodeValue("FirstName");
            address.LastName = xmlInterpreter.GetNodeValue("LastName");
            address.CompanyName = xmlInterpreter.GetNodeValue("CompanyName");
            address.CompanyPosition = xmlInterpreter.GetNodeValue("CompanyPosition");
            address.Street = xmlInterpreter.GetNodeValue("Street");
            address.HouseNumber = xmlInterpreter.GetNodeValue("HouseNumber");
            address.PostCode = xmlInterpreter.GetNodeValue("PostCode");
            address.City = xmlInterpreter.GetNodeValue("City");
            address.Country = xmlInterpreter.GetNodeValue("Country");
            address.PhoneNumber = xmlInterpreter.GetNodeValue("PhoneNumber");
            address.FaxNumber = xmlInterpreter.GetNodeValue("FaxNumber");
            address.MobilePhoneNumber = xmlInterpreter.GetNodeValue("MobilePhoneNumber");
            address.EmailAddress = xmlInterpreter.GetNodeValue("EmailAddress");
        }
        #endregion
    }
}
