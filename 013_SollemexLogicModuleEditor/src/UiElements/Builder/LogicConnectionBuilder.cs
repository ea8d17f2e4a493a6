/*
 * Builds connection view models between logic node ports and adds them to a diagram. There are two
 * ways to build one: from a stored connection model, or from a user drag between two connection
 * points. For a stored connection, the endpoints are found by matching node ids and port names,
 * and any saved segment chain is rebuilt. It is then added unless it is marked virtual. For a
 * drag, the direction comes from the edge of the starting point, and the model gets a fresh id
 * under ConnectionCollectionUri. CreateConnections loads a whole collection, counts connections
 * whose ports cannot be found and reports that count through the notifier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.LogicModule.Editor.Exceptions;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.ViewModels;
using log4net;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;
using Sollemex.LogicModule.Editor.Properties;

namespace Sollemex.LogicModule.Editor.UiElements.Builder
{
    public class LogicConnectionBuilder : IDiagramConnectionBuilder
    {
        /// <summary>
        /// One A* pathfinder instance is shared by every connection this class creates, because
        /// both creation paths hand this same object to SetPathfinder.
        /// </summary>
        private static readonly IPathfinder Pathfinder = new AStarPathfinder(20d);

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LogicConnectionBuilder));

        /// <summary>
        /// Passed unchanged to IdObject.CreateNewId when a connection is drawn interactively, so it
        /// must be set before the instance CreateConnection overload runs.
        /// </summary>
        public string ConnectionCollectionUri { get; set; }

        /// <summary>
        /// Rebuilds a view model from a stored connection model and copies isRepositoryModified
        /// onto that model. It throws ArgumentNullException for a null diagram,
        /// InvalidOperationException when a node id has no matching node, and PortNotFoundException
        /// when a port name is missing. Only PortNotFoundException is caught by CreateConnections.
        /// </summary>
        public static ConnectionViewModel CreateConnection(IDiagramModel diagram,
            ConnectionModel connectionModel, bool isRepositoryModified)
        {
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram),
                    "Sorry the diagram is null when trying to create a connection.");
            }

            // Nodes are matched by Model.Id.Id against From and To, and the first match wins.
            // Diagram nodes that are not LogicNodeViewModel are never considered.
            var sourceNode = diagram.Nodes.OfType<LogicNodeViewModel>()
                .FirstOrDefault(x => x.Model.Id.Id == connectionModel.From);
            var targetNode = diagram.Nodes.OfType<LogicNodeViewModel>()
                .FirstOrDefault(x => x.Model.Id.Id == connectionModel.To);

            if (sourceNode == null)
            {
                throw new InvalidOperationException(Resources.SourceNodeNotFound);
            }

            if (targetNode == null)
            {
                throw new InvalidOperationException(Resources.TargetNodeNotFound);
            }

            // Connection points whose Data is not a LogicPortViewModel are skipped, and the first
            // port with a matching name is used.
            var sourceConnectionPoint = sourceNode.ConnectionPoints.FirstOrDefault(
                x =>
                {
                    if (x.Data is LogicPortViewModel connectionPort)
                    {
                        return connectionPort.Name == connectionModel.FromName;
                    }

                    return false;
                });
            var targetConnectionPoint = targetNode.ConnectionPoints.FirstOrDefault(
                x =>
                {
                    if (x.Data is LogicPortViewModel connectionPort)
                    {
                        return connectionPort.Name == connectionModel.ToName;
                    }

                    return false;
                });

            if (sourceConnectionPoint == null)
            {
                throw new PortNotFoundException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.SourcePortNotFound,
                        connectionModel.FromName),
                    connectionModel.FromName);
            }

            if (targetConnectionPoint == null)
            {
                throw new PortNotFoundException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.TargetPortNotFound,
                        connectionModel.ToName),
                    connectionModel.ToName);
            }

            ConnectionViewModel connectionViewModel;
            // Each saved point becomes a segment linked back to the one before it. For example,
            // three points A, B and C give the chain A←B←C, where A.PreviousSegment is null.
            // IsMoveable chooses between a movable segment and a fixed one.
            if (connectionModel.SegmentList != null && connectionModel.SegmentList.Count > 0)
            {
                var list = new List<DiagramConnectionSegment>();
                DiagramConnectionSegment previousSegment = null;

                foreach (var point in connectionModel.SegmentList)
                {
                    DiagramConnectionSegment diagramConnectionSegment;
                    if (point.IsMoveable)
                    {
                        diagramConnectionSegment = new MovableDiagramConnectionSegment(point.EndPoint);
                    }
                    else
                    {
                        diagramConnectionSegment = new DiagramConnectionSegment(point.EndPoint);
                    }

                    diagramConnectionSegment.PreviousSegment = previousSegment;
                    previousSegment = diagramConnectionSegment;

                    list.Add(diagramConnectionSegment);
                }

                // A connection rebuilt from saved segments is flagged as user modified whatever
                // the stored IsUserModified value is.
                connectionViewModel =
                    new ConnectionViewModel(diagram, sourceConnectionPoint, targetConnectionPoint, list)
                    {
                        Model = connectionModel,
                        IsUserModified = true
                    };
            }
            else
            {
                // Without saved segments, the user-modified flag is taken from the model instead.
                connectionViewModel = new ConnectionViewModel(diagram, sourceConnectionPoint, targetConnectionPoint)
                {
                    Model = connectionModel,
                    IsUserModified = connectionModel.IsUserModified
                };
            }

            connectionViewModel.ZOrder = connectionModel.ZOrder;

            connectionViewModel.SetPathfinder(Pathfinder);

            connectionViewModel.Model.IsRepositoryModified = isRepositoryModified;

            // Virtual connections still get a view model, and the caller still receives it, but
            // they are not added to diagram.Connections.
            if (!connectionViewModel.Model.IsVirtual)
            {
                diagram.Connections.Add(connectionViewModel);
            }

            // IsDirty is cleared as the last step, so a loaded connection starts out not dirty.
            connectionViewModel.IsDirty = false;

            return connectionViewModel;
        }

        /// <summary>
        /// Creates a connection for a finished drag. All three arguments are checked for null
        /// before anything is built, and the connection is always added to the diagram, with no
        /// virtual check.
        /// </summary>
        public static ConnectionViewModel CreateConnectionViewModelAndAddToDiagram(
            IDiagramModel diagram,
            IDiagramConnectionPoint fromConnectionPoint, IDiagramConnectionPoint toConnectionPoint,
            string connectionCollectionUri)
        {
            if (fromConnectionPoint == null)
            {
                throw new ArgumentNullException(nameof(fromConnectionPoint));
            }

            if (toConnectionPoint == null)
            {
                throw new ArgumentNullException(nameof(toConnectionPoint));
            }

            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }

            var excludedConnectionPoint = toConnectionPoint as DiagramConnectionPoint;
            var sourceConnectionPoint = fromConnectionPoint as DiagramConnectionPoint;

            // When the drag starts on a left-edge point, source and target are swapped. For
            // example, dragging from a left-edge point P to a point Q gives the connection Q→P. A
            // drag from any other edge keeps P→Q.
            var connectionViewModel = fromConnectionPoint.Edge == Edge.Left
                ? new ConnectionViewModel(diagram, excludedConnectionPoint, sourceConnectionPoint)
                : new ConnectionViewModel(diagram, sourceConnectionPoint, excludedConnectionPoint);

            // The model is built only after the view model exists, because Build receives the view
            // model. Its id is new and lies under the given collection URI.
            connectionViewModel.Model = new ConnectionModel(IdObject.CreateNewId(connectionCollectionUri))
                .Build(connectionViewModel);

            connectionViewModel.SetPathfinder(Pathfinder);

            // New connections get ZOrder 1 and start out not dirty.
            connectionViewModel.ZOrder = 1d;
            connectionViewModel.IsDirty = false;

            diagram.Connections.Add(connectionViewModel);

            return connectionViewModel;
        }

        /// <summary>
        /// Whether a drop is accepted is decided entirely by the validation logic for this start
        /// point, drop target and diagram.
        /// </summary>
        public bool CanCreateConnection(IDiagramModel diagram, IDiagramConnectionPoint fromConnectionPoint,
            ConnectionDropTarget dropTarget)
        {
            return Validation.ValidationLogic.ValidateConnection(fromConnectionPoint, dropTarget, diagram);
        }

        /// <summary>
        /// The interface's creation method; it relies on ConnectionCollectionUri having been set on
        /// this instance.
        /// </summary>
        public void CreateConnection(IDiagramModel diagram,
            IDiagramConnectionPoint fromConnectionPoint, IDiagramConnectionPoint toConnectionPoint)
        {
            CreateConnectionViewModelAndAddToDiagram(diagram, fromConnectionPoint, toConnectionPoint,
                ConnectionCollectionUri);
        }

        /// <summary>
        /// Loads stored connections with isRepositoryModified false. A missing port drops only that
        /// connection. A missing node throws out of the loop, which leaves the connections already
        /// added in the diagram. The notifier is used only when something was dropped: for example,
        /// two dropped connections produce one error message carrying the number 2.
        /// </summary>
        internal static void CreateConnections(IDiagramModel diagram,
            IEnumerable<ConnectionModel> repositoryConnectionCollection, IAsyncResultNotifier notifier)
        {
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram),
                    "Sorry the diagram is null when trying to create a connection.");
            }

            var numberOfDroppedConnections = 0;

            foreach (var connectionModel in repositoryConnectionCollection)
            {
                try
                {
                    CreateConnection(diagram, connectionModel, false);
                }
                catch (PortNotFoundException exception)
                {
                    Log.Error("Connection dropped.", exception);
                    ++numberOfDroppedConnections;
                }
            }

            if (numberOfDroppedConnections <= 0)
            {
                return;
            }

            notifier.Notify(
                string.Format(CultureInfo.CurrentUICulture, Resources.LogicConnectionBuilder_ConnectionsDropped,
                    numberOfDroppedConnections), InfoMessageEventLevel.Error);
        }
    }
}
