using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.GdsApi
{
    /// <summary>
    /// Utility to build the xml body of the applicationdataReset command.
    /// </summary>
    public class ApplicationDataResetXmlMessageBuilder
    {
        /// <summary>
        /// The parameter of the message.
        /// </summary>
        private string parameter;

        /// <summary>
        /// Builds this instance.
        /// </summary>
        /// <returns></returns>
        public XElement Build()
        {
            var message = new XElement("request",
                new XElement("command", "Restart"));
            // The type element follows command, giving
            // <request><command>Restart</command><type>…</type></request>. If WithParameter was
            // never called, type is written empty.
            message.Add(
                new XElement("type", parameter));
            return message;
        }

        /// <summary>
        /// Withes the specified parameter.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns></returns>
        public ApplicationDataResetXmlMessageBuilder WithParameter(string parameterValue)
        {
            // Later calls overwrite earlier ones; returning this lets calls chain before Build.
            parameter = parameterValue;
            return this;
        }
    }
}
