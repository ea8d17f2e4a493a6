namespace Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter
{
    using System;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    using DataObject;
    using Handler.Request;
    using Handler.Request.Parser;

    /// <summary>
    /// Reads a subscribe document: &lt;Subscribe starttimestamp=""&gt; with one
    /// &lt;EventTrigger uri="" recursive=""/&gt; per trigger, in the configuration namespace.
    /// </summary>
    public class ChangesEventRequestParser : IRequestParser
    {
        public IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body)
        {
            try
            {
                var root = XDocument.Load(((BinaryDataObject)body).Content).Root;
                var startTimestamp = root.Attribute("starttimestamp");
                var triggers = root.Elements(Definitions.ConfigurationXmlNamespace + "EventTrigger")
                    .Select(trigger => new EventTrigger(
                        new Uri(trigger.Attribute("uri").Value, UriKind.RelativeOrAbsolute),
                        trigger.Attribute("recursive") != null && XmlConvert.ToBoolean(trigger.Attribute("recursive").Value.ToLowerInvariant())))
                    .ToList();
                return new ChangesEventRequestParameter(
                    httpRequest.Url,
                    startTimestamp != null ? XmlConvert.ToDateTime(startTimestamp.Value, XmlDateTimeSerializationMode.Utc) : (DateTime?)null,
                    triggers);
            }
            catch (Exception e)
            {
                throw new RequestParserException("Subscribe document could not be read: " + e.Message);
            }
        }

        public bool CanParse(IHttpRequest httpRequest, IDataObject body)
        {
            return body is BinaryDataObject;
        }
    }
}
