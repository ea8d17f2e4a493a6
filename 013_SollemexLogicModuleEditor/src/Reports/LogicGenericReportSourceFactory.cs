/*
 * Builds a two-column report source for one logic node. The left column holds the node's name, a
 * blank row, its localized type name and its version. The right column lists input and output
 * ports. CreateReportSource sets out the sections and passes each port list to FillWithProperties.
 * That method either formats a port's own value by its port type or hands the port to
 * FillConnectionData, which names the peer node and port by searching the shared connection
 * collection and node list.
 */
using System;
using LogicModule.ObjectModel.TypeSystem;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;
using LogicModule.Engine.Core;
using LogicModule.ObjectModel.TypeSystem.Internal;
using IDataPointInfo = Selsatia.Sollemex.Core.Contracts.DataPoints.IDataPointInfo;

namespace Sollemex.LogicModule.Editor.Reports
{
    public class LogicGenericReportSourceFactory : ILogicGenericReportSourceFactory
    {
        /// <summary>
        /// Used only for data point ports, to turn the bound data point into its full qualified
        /// name.
        /// </summary>
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;

        /// <summary>
        /// Not used here directly; it is handed to every NodeModelReportSource this factory
        /// creates.
        /// </summary>
        private IReportValueDataSourceFactory reportValueDataSourceFactory;

        public LogicGenericReportSourceFactory(IFullQualifiedNameFactory fullQualifiedNameFactory, IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
        }

        /// <summary>
        /// nodeModels and connectionCollection are only needed to resolve connected ports. The
        /// right column comes out as: "Inputs" heading and input rows, a blank row, "Outputs"
        /// heading and output rows, then a trailing blank row. A section is left out when its port
        /// list is null or empty.
        /// </summary>
        public NodeModelReportSource CreateReportSource(INodeModel nodeModel, IReportNodeMetaDataModel metaDataModel, IReadOnlyList<INodeModel> nodeModels, IObservableCollection<IConnectionModel> connectionCollection)
        {
            var source = new NodeModelReportSource(reportValueDataSourceFactory);

            source.AddLeftReportValueDataSource(nodeModel.Name);
            // Blank separator row between the node's name and its localized type name.
            source.AddLeftReportValueDataSource(string.Empty);
            source.AddLeftReportValueDataSource(metaDataModel.LocalizedName);
            // The {Version} placeholder in the resource text is replaced with the node's version
            // string.
            source.AddLeftReportValueDataSource(Resources.NodeVersion.Replace(@"{Version}", nodeModel.Version));

            var inputs = nodeModel.GetReportInputs();

            if (inputs != null && inputs.Any())
            {
                source.AddRightNodeModelReportValueDataSource(Resources.Inputs ?? "");
                FillWithProperties(false, nodeModel, nodeModels, source, inputs, connectionCollection);
            }

            var outputs = nodeModel.GetReportOutputs();
            if (outputs != null && outputs.Any())
            {
                // The spacer is added only when the right column already has rows, that is, after
                // an input section, so an outputs-only node does not start with a blank row.
                if (source.RightAny())
                {
                    source.AddRightNodeModelReportValueDataSource(string.Empty);
                }

                source.AddRightNodeModelReportValueDataSource(Resources.Outputs ?? "");
                FillWithProperties(true, nodeModel, nodeModels, source, outputs, connectionCollection);
            }

            // Both columns end with one empty row.
            source.AddLeftReportValueDataSource(string.Empty);
            source.AddRightNodeModelReportValueDataSource(string.Empty);

            return source;
        }

        /// <summary>
        /// output is passed through unchanged to FillConnectionData to pick which end of a
        /// connection to match. Connected ports, buffer ports and input-kind ports flagged IsInput
        /// always become connection rows, even when unconnected. Every other port becomes a value
        /// row.
        /// </summary>
        private void FillWithProperties(bool output, INodeModel nodeModel, IReadOnlyList<INodeModel> nodeModels, NodeModelReportSource reportSource,
            IReadOnlyList<IPortModel> portModels, IObservableCollection<IConnectionModel> connectionCollection)
        {
            foreach (var portModel in portModels)
            {
                if (portModel.IsConnected ||
                    portModel.InputOrOutput == PortType.Buffer ||
                    (portModel.InputOrOutput == PortType.Input && portModel.IsInput))
                {
                    FillConnectionData(output, nodeModel.Id.Id, portModel, reportSource, nodeModels, connectionCollection);
                    continue;
                }

                // Falls back to an empty name when the port has no name for the UI language.
                var name = portModel.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? "";
                string value;

                if (portModel.PortTypeInstance is DataPointPortType)
                {
                    // The path to the data point skips sub-device levels. The cast chain requires
                    // the SourceEntity to implement both IDataPointInfo and IGdsObject. A port
                    // with no bound entity shows the NoDatapoint text.
                    value = portModel.SourceEntity != null ? fullQualifiedNameFactory
                        .StartOn((IGdsObject)(IDataPointInfo)portModel.SourceEntity)
                        .Skip(entity => entity is ISubDeviceModel)
                        .CreateLazy().Value : Resources.NoDatapoint;
                }
                else if (portModel.PortTypeInstance is BoolPortType)
                {
                    // Booleans are shown as numbers: true gives "1" and false gives "0". A null
                    // value gives an empty string.
                    value = portModel.Value != null ? Convert.ToInt32(portModel.Value).ToString() : string.Empty;
                }
                else if (portModel.PortTypeInstance is TimeSpanPortType)
                {
                    // The stored value is converted to a TimeSpan with the current culture, then
                    // formatted with ToDisplayString. A null value leaves the cell empty.
                    var timeSpan = portModel.Value == null ? (TimeSpan?)null : portModel.Value.Convert<TimeSpan>(CultureInfo.CurrentCulture);
                    value = timeSpan != null
                        ? ((TimeSpan)timeSpan).ToDisplayString(CultureInfo.CurrentCulture)
                        : string.Empty;
                }
                else if (portModel.PortTypeInstance is DateTimePortType)
                {
                    var dateTime = portModel.Value == null ? (DateTime?)null : portModel.Value.Convert<DateTime>(CultureInfo.CurrentCulture);
                    // Uses the current culture's "f" pattern, which gives the full date followed
                    // by a short time.
                    value = dateTime != null
                        ? ((DateTime)dateTime).ToString("f", CultureInfo.CurrentCulture) ?? string.Empty : string.Empty;
                }
                else if (portModel.PortTypeInstance is EnumPortType)
                {
                    // A non-string value reaches Localize as null because of the as-cast.
                    value = portModel.Localize(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,  portModel.Value as string);
                }
                else
                {
                    // Other types show the raw value, a space and the "Unit" metadata entry. For
                    // example, value 21.5 with unit "V" gives "21.5 V". Without the key the result
                    // keeps a trailing space, as in "21.5 ".
                    var unit = portModel.Metadata.ContainsKey("Unit") ? portModel.Metadata["Unit"]?.ToString() : String.Empty;
                    value = $"{portModel.Value} {unit}";
                }

                reportSource.AddRightNodeModelReportValueDataSource(name, value, portModel.IsInput, portModel.IsVisible);
            }
        }

        /// <summary>
        /// id is the owning node's id. output chooses whether this port is matched as the From end
        /// or the To end of a connection.
        /// </summary>
        private void FillConnectionData(bool output, string id, 
            IPortModel portModel, NodeModelReportSource reportSource, IReadOnlyList<INodeModel> nodeModels, IObservableCollection<IConnectionModel> connectionCollection)
        {

            var name = portModel.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? "";

            string val;
            if (output)
            {
                // search node connections
                var fromConnection = connectionCollection.FirstOrDefault(con => con.From.Equals(id) && con.FromName.Equals(portModel.Name));
                if (fromConnection != null)
                {
                    var connectedToNode = nodeModels.FirstOrDefault(node => node.Id.Id.Equals(fromConnection.To));
                    var connectPort =
                        connectedToNode?
                            .GetReportInputs().FirstOrDefault(port => port.Name.Equals(fromConnection.ToName));
                    // A null replacement makes string.Replace remove the placeholder. So when the
                    // target node or port cannot be found, that part of the text is left empty
                    // instead of failing.
                    val =  Resources.ConnectedToNodeModelName.Replace("{NodeModelName}", connectedToNode != null ? connectedToNode.Name : null).Replace("{ToPortModel}", connectPort != null ? connectPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) : null);

                }
                else
                {
                    val = Resources.NotConnected;
                }
            }
            else
            {
                var toConnection =
                    connectionCollection.FirstOrDefault(con => con.To.Equals(id) && con.ToName.Equals(portModel.Name));
                if (toConnection != null)
                {
                    var connectedFromNode = nodeModels.FirstOrDefault(node => node.Id.Id.Equals(toConnection.From));
                    var connectPort =
                        connectedFromNode?
                            .GetReportOutputs().FirstOrDefault(port => port.Name.Equals(toConnection.FromName));
                    val = Resources.ConnectedFromNodeModelName.Replace("{NodeModelName}", connectedFromNode != null ? connectedFromNode.Name : null).Replace("{FromPortModel}", connectPort != null ? connectPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) : null);

                }
                else
                {
                    // No connection ends at this port, so it is reported as not connected.
                    val = Resources.NotConnected;
                }
            }

            // Connection rows carry the same IsInput and IsVisible flags as value rows.
            reportSource.AddRightNodeModelReportValueDataSource(name, val, portModel.IsInput, portModel.IsVisible);
        }
    }
}
