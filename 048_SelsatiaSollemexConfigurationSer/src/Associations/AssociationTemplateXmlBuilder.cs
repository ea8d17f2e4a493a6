/*
 * Builds an association template XML element: it takes the template from the injected fetcher and
 * appends one removable Association child for each end URL that has been set. Callers set the ends
 * through the fluent WithFirstEnd and WithSecondEnd methods before calling Build, and Build skips
 * any end left unset.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    using System;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Infrastructure;

    public class AssociationTemplateXmlBuilder
    {
        private readonly ITemplateFetcher templateFetcher;

        /// <summary>
        /// These hold the end URLs as strings and stay null until the matching With method runs.
        /// </summary>
        private string firstEndUrl;
        private string secondEndUrl;

        public AssociationTemplateXmlBuilder(ITemplateFetcher templateFetcher)
        {
            this.templateFetcher = templateFetcher;
        }

        public XElement Build()
        {
            var xElement = this.templateFetcher.GetAssociationTemplate();

            // Each end that is set becomes an Association element with attribute removable="true",
            // wrapping an End element whose href is the URL.
            if (!string.IsNullOrEmpty(this.firstEndUrl))
            {
                var endElement = new XElement(
                    new XElement(XmlNamespace.Configuration + "End", new XAttribute("href", this.firstEndUrl)));
                xElement.Add(new XElement(XmlNamespace.Configuration + "Association", new XAttribute("Removable".ToLower(), "true"), endElement));
            }

            if (!string.IsNullOrEmpty(this.secondEndUrl))
            {
                var endElement = new XElement(
                    new XElement(XmlNamespace.Configuration + "End", new XAttribute("href", this.secondEndUrl)));
                xElement.Add(new XElement(XmlNamespace.Configuration + "Association", new XAttribute("Removable".ToLower(), "true"), endElement));
            }

            return xElement;
        }

        public AssociationTemplateXmlBuilder WithFirstEnd(Uri endUrl)
        {
            // A null endUrl throws NullReferenceException here.
            this.firstEndUrl = endUrl.ToString();
            return this;
        }

        public AssociationTemplateXmlBuilder WithSecondEnd(Uri endUrl)
        {
            this.secondEndUrl = endUrl.ToString();
            return this;
        }
    }
}
