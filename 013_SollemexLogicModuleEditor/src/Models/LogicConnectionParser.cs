/*
 * Converts logic-connection entities between their XML form and ConnectionModel objects. Create
 * builds a model from a syndication item's id and passes it to the inherited Parse, while
 * Serialize starts from BeginSerialize, writes the scalar nodes and adds one Segment element per
 * path point. Points are written and read with the same invariant-culture Point converter, so
 * their text does not depend on the machine's culture.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;
using System.Globalization;

namespace Sollemex.LogicModule.Editor.Models
{
    internal class LogicConnectionParser : EntityParserBase
    {
        /// <summary>
        /// Written as the Movable attribute value. Parsing compares against it ignoring case, so
        /// "True" also counts as moveable.
        /// </summary>
        private const string True = "true";
        /// <summary>
        /// One static converter serves both directions. The invariant-string calls keep the number
        /// format fixed, for example "10,20" for a point at x 10 and y 20.
        /// </summary>
        private static readonly TypeConverter PointConverter = TypeDescriptor.GetConverter(typeof(Point));

        public LogicConnectionParser(Func<XElement, IXmlInterpreter> interpreterCreator, ITemplateFetcher templateFetcher) : base(interpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category => EntityType.LogicConnection;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var newModel = new ConnectionModel(syndicationItem.Id);
            Parse(newModel, syndicationItem);
            return newModel;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var xmlInterpreter = this.BeginSerialize(model);
            // A model that is not a ConnectionModel gets only what BeginSerialize produced.
            if (model is ConnectionModel logicParameter)
            {
                xmlInterpreter.SetNode("From", logicParameter.From);
                xmlInterpreter.SetNode("To", logicParameter.To);
                xmlInterpreter.SetNode("FromName", logicParameter.FromName);
                xmlInterpreter.SetNode("ToName", logicParameter.ToName);
                xmlInterpreter.SetNode("LineType", logicParameter.LineType);
                xmlInterpreter.SetNode("EntityId", logicParameter.Id.Id);
                // Invariant culture keeps ZOrder 1.5 written as "1.5" rather than "1,5" under
                // cultures that use a comma decimal separator.
                xmlInterpreter.SetNode("IsUserModified", logicParameter.IsUserModified.ToString(CultureInfo.InvariantCulture));
                xmlInterpreter.SetNode("ZOrder", logicParameter.ZOrder.ToString(CultureInfo.InvariantCulture));
                xmlInterpreter.SetNode("IsVirtual", logicParameter.IsVirtual.ToString(CultureInfo.InvariantCulture));

                // The Segments node is requested only when there is at least one segment. A null
                // or empty list writes no Segment elements.
                if (logicParameter.SegmentList != null && logicParameter.SegmentList.Count > 0)
                {
                    var segments = xmlInterpreter.GetAggregatedNode("Segments");
                    // If no aggregated node comes back, the segments are left out of the XML.
                    if (segments != null)
                    {
                        foreach (var item in logicParameter.SegmentList)
                        {
                            var endPoint = PointConverter.ConvertToInvariantString(item.EndPoint);
                            // XElement skips null content. An empty endpoint string therefore
                            // omits EndPoint, and a non-moveable segment omits Movable instead of
                            // writing false.
                            var segment = new XElement(
                                XmlNamespace.Configuration + "Segment",
                                string.IsNullOrEmpty(endPoint) ? null : new XAttribute("EndPoint", endPoint),
                                item.IsMoveable ? new XAttribute("Movable", True) : null
                                );
                            segments.Add(segment);
                        }
                    }
                }
            }
            return xmlInterpreter.XmlFile;
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            (model as ConnectionModel).RaisePropertyChanged(string.Empty);
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var connModel = model as ConnectionModel;
            if (connModel == null)
            {
                // Any model that is not a ConnectionModel, including null, is rejected here before
                // any field is read.
                throw new InvalidOperationException("Model cannot be null.");
            }
            connModel.From = xmlInterpreter.GetNodeValue("From");
            connModel.To = xmlInterpreter.GetNodeValue("To");
            connModel.FromName = xmlInterpreter.GetNodeValue("FromName");
            connModel.ToName = xmlInterpreter.GetNodeValue("ToName");
            connModel.LineType = xmlInterpreter.GetNodeValue("LineType");
            connModel.IsUserModified = xmlInterpreter.GetCustomTypeValue<bool>("IsUserModified");
            connModel.ZOrder = xmlInterpreter.GetCustomTypeValue<double>("ZOrder");
            connModel.IsVirtual = xmlInterpreter.GetCustomTypeValue<bool>("IsVirtual");

            // When the XML has no Segment elements, the model's existing segment list is left
            // unchanged.
            var xmlSegments = xmlInterpreter.GetNodes("Segment").ToList();
            if (xmlSegments.Any())
            {
                var segments = new Collection<PointTuple>();
                foreach (var xmlSegment in xmlSegments)
                {
                    var xmlAttribute = xmlSegment.Attribute("EndPoint");
                    // A segment without EndPoint, or one whose text converts to null, defaults to
                    // (0,0). This mirrors Serialize, which omits the attribute when the converted
                    // string is empty.
                    var point = new Point(0, 0);
                    if (xmlAttribute != null)
                    {
                        var endPoint = xmlAttribute.Value;
                        point = (Point?)PointConverter.ConvertFromInvariantString(endPoint) ?? point;
                    }
                    // A missing Movable attribute means not moveable, matching Serialize, which
                    // writes it only for moveable segments.
                    bool isMoveable = false;
                    xmlAttribute = xmlSegment.Attribute("Movable");
                    if (xmlAttribute != null)
                    {
                        isMoveable = xmlAttribute.Value.Equals(True, StringComparison.OrdinalIgnoreCase);
                    }
                    segments.Add(new PointTuple() { EndPoint = point, IsMoveable = isMoveable });
                }
                // The list is handed over only after every segment has been read, so the model's
                // list is replaced in one call.
                connModel.ReplaceSegmentList(segments);
            }
        }
    }
}
