/*
 * Turns each "channel" child of a channels XML element into a DefaultChannelInformation holding
 * its urn, count and PropertyStore flag. Create is an iterator, so nothing is parsed until the
 * result is enumerated, and each new enumeration parses the XML again.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    public class DefaultChannelInformation
    {
        public string TypeUrn { get; internal set; }
        public int Count { get; internal set; }
        public bool PropertyStore { get; internal set; }

        internal class Factory
        {
            public static IEnumerable<DefaultChannelInformation> Create(XElement channelsXmlNode)
            {
                // Enumeration throws NullReferenceException if channelsXmlNode is null.
                foreach (var channelXmlNode in channelsXmlNode.Elements("channel"))
                {
                    var urn = (string)channelXmlNode.Attribute("urn");
                    var count = (string)channelXmlNode.Attribute("count");
                    var propertyStore = (string)channelXmlNode.Attribute("PropertyStore");

                    // int.Parse throws on a missing or non-numeric count. PropertyStore is true
                    // for any non-empty attribute value, even "false", and false only when the
                    // attribute is absent or empty.
                    yield return new DefaultChannelInformation
                        {
                            TypeUrn = urn,
                            Count = int.Parse(count),
                            PropertyStore = !string.IsNullOrEmpty(propertyStore)
                        };
                }
            }
        }
    }
}
