using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Models;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;
using Mindscape.WpfDiagramming.FlowDiagrams;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    public class ConnectionViewModel : FlowDiagramConnection, IDisposable
    {
        public ConnectionViewModel(
            IDiagramModel diagram,
            DiagramConnectionPoint fromConnectionPoint,
            DiagramConnectionPoint toConnectionPoint)
            : base(fromConnectionPoint, toConnectionPoint)
        {
            this.diagram = diagram;
            // when this connection is changed in such way that it covers another user-created connection
            // when creating/changing, we want it to be in the foreground
            this.ZOrder = 100;

            this.Segments.CollectionChanged += this.OnSegmentsChanged;

            this.IsValid = true;
        }

        public ConnectionViewModel(
            IDiagramModel diagram,
            DiagramConnectionPoint fromConnectionPoint,
            DiagramConnectionPoint toConnectionPoint,
            IList<DiagramConnectionSegment> segments)
            : base(fromConnectionPoint, toConnectionPoint, segments)
        {
            this.diagram = diagram;
            // when this connection is changed in such way that it covers another user-created connection
            // when creating/changing, we want it to be in the foreground
            this.ZOrder = 100;
            this.Segments.CollectionChanged += this.OnSegmentsChanged;
        }

        public override bool CanReceiveNewConnections => false;

        public ConnectionModel Model
        {
            get => this.Data as ConnectionModel;
            set
            {
                if (this.Model != null)
                {
                    this.Model.RemovePropertyChangeHandler(this.SyncWithModel, string.Empty);
                }

                this.Data = value;
                WeakEventExtensions.AddPropertyChangeHandler(this.Model, this.SyncWithModel, string.Empty);
            }
        }

        public bool IsDirty
        {
            get => this.isDirty;
            set => this.isDirty = value;
        }

        public override IPathfinder Pathfinder => this.pathfinder;

        public ElementState State
        {
            get => this.state;
            set
            {
                this.state = value;
                this.OnPropertyChanged(nameof(this.State));
            }
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                this.isSelected = value;
                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        internal bool IsValid { get; set; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void SetPathfinder(IPathfinder finder)
        {
            if (this.pathfinder != finder)
            {
                this.pathfinder = finder;
                // Pathfinding runs only when no route exists yet, so a stored route is kept when
                // the finder changes.
                if (this.Segments == null || !this.Segments.Any())
                {
                    this.ApplyPathfinding();
                }
            }
        }

        /// <summary>
        /// Called when <see cref="IsDirty"/> is set from any model instance.
        /// This method must replace all attributes in the model with attributes from this instance.
        /// </summary>
        internal void SyncWithModel(bool toModel = false)
        {
            if (toModel)
            {
                this.Model.ReplaceSegmentList(this.Segments.Select(s => new PointTuple
                {
                    EndPoint = s.EndPoint,
                    IsMoveable = s is MovableDiagramConnectionSegment
                }));

                this.Model.LineType = this.LineType.Name;

                this.Model.ZOrder = this.ZOrder;
                this.ExtractFrom();
                this.ExtractTo();
                // The casts require both points to be LogicConnectionPointViewModel with a port
                // set; any other point type throws here.
                TypeInferenceHelper.CalculateTypeInferenceForCreatedConnection(
                    ((LogicConnectionPointViewModel)this.FromConnectionPoint).PortViewModel.RelevantPort,
                    ((LogicConnectionPointViewModel)this.ToConnectionPoint).PortViewModel);
            }
            else
            {
                // Model-to-view path: re-binds both ends to the ports of the node currently in the
                // diagram, then clears the dirty flag.
                this.IsUserModified = true;

                this.SyncPoint(
                    this.FromConnectionPoint,
                    this.Model.FromName,
                    pt => this.FromConnectionPoint = pt);
                this.SyncPoint(
                    this.ToConnectionPoint,
                    this.Model.ToName,
                    pt => this.ToConnectionPoint = pt);

                this.ZOrder = this.Model.ZOrder;

                this.IsDirty = false;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.Segments != null)
                {
                    this.Segments.CollectionChanged -= this.OnSegmentsChanged;
                    this.Segments.Clear();
                }

                this.Model?.RemovePropertyChangeHandler(this.SyncWithModel, "_Parser");

                (this.FromConnectionPoint as LogicConnectionPointViewModel)?.Dispose();
                (this.ToConnectionPoint as LogicConnectionPointViewModel)?.Dispose();
                this.pathfinder = null;
            }
        }


        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // do not interfere when an update should actively get propagated to the object model
            // because as soon as a property is changed in the object model, this will result in infinite recursion
            if (this.IsDirty)
            {
                return;
            }

            // Logic: only propagate property changes which have explicitly been specified here
            switch (propertyName)
            {
                // Only these properties are tracked; any other property change is ignored for
                // model sync.
                case nameof(this.ZOrder):
                    this.IsDirty = true;
                    break;
                case nameof(this.FromConnectionPoint):
                    this.ExtractFrom();
                    break;
                case nameof(this.ToConnectionPoint):
                    this.ExtractTo();
                    break;
            }
        }


        private static void Extract(DiagramConnectionPoint point, Action<string, string> action)
        {
            var port = point?.Data as LogicPortViewModel;
            if (port == null)
            {
                return;
            }

            var node = point.Connectable as LogicNodeViewModel;
            if (node == null)
            {
                return;
            }

            // Model ids are read from the owning node; points without a port view model or node
            // are skipped silently.
            action(node.Model.Id.Id, port.Name);
        }


        private void SyncWithModel(object sender, PropertyChangedEventArgs e)
        {
            this.SyncWithModel();
            // An empty property name tells bindings that every property may have changed.
            this.OnPropertyChanged(string.Empty);
        }


        private void ExtractFrom()
        {
            Extract(this.FromConnectionPoint, (id, name) => {
                // Only writes on an actual change, so unchanged ends trigger no type inference and
                // no dirty flag.
                if (this.Model.From != id || this.Model.FromName != name)
                {
                    // store old from-information
                    var fromId = this.Model.From;
                    var fromName = this.Model.FromName;

                    this.Model.From = id;
                    this.Model.FromName = name;

                    // Inference runs for the port this end used to point at, since it may have
                    // lost its type source.
                    TypeInferenceHelper.CalculateTypeInference(this.diagram, fromId, fromName);

                    this.IsDirty = true;
                }
            });
        }


        private void ExtractTo()
        {
            Extract(this.ToConnectionPoint, (id, name) => {
                if (this.Model.To != id || this.Model.ToName != name)
                {
                    // store old to-information
                    var toId = this.Model.To;
                    var toName = this.Model.ToName;

                    this.Model.To = id;
                    this.Model.ToName = name;

                    // Inference runs for the port this end used to point at, since it may have
                    // lost its type source.
                    TypeInferenceHelper.CalculateTypeInference(this.diagram, toId, toName);

                    this.IsDirty = true;
                }
            });
        }


        private void OnSegmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.IsDirty)
            {
                return;
            }

            var currentLengthList = this.Segments.Select(x => x.Length).ToList();

            // With no cached lengths the change only fills the cache, so the first routing alone
            // never marks the connection dirty.
            if (this.lengthList == null || currentLengthList.SequenceEqual(this.lengthList))
            {
                // no lengths cached or nothing changed --> only cache
                this.lengthList = currentLengthList;
                return;
            }

            this.lengthList = currentLengthList;
            this.IsDirty = true;
        }


        /// <summary>
        /// Sync connection points while they might no longer be part of the
        /// actual model. In this case, find the correct point at the target
        /// and bind it here if possible.
        /// </summary>
        private void SyncPoint(IDiagramConnectionPoint point, string name, Action<DiagramConnectionPoint> action)
        {
            var conPoint = (LogicConnectionPointViewModel)point;
            var port = conPoint.PortViewModel;
            var nodeId = port.Node.Model.Id.Id;
            var target = this.diagram.Nodes.OfType<LogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id == nodeId);

            // Orphaned end: left bound to its old point.
            if (target == null)
            {
                // no target node --> this is an orphan :-(
                // can not do anything but leave this point is it is
                return;
            }

            // Can be null when the target node has no port with this name; the point is then left
            // as it is.
            var targetPoint =
                target.ConnectionPoints.FirstOrDefault(x => x.Data is LogicPortViewModel lpv && lpv.Name == name);
            if (targetPoint == null || conPoint == targetPoint)
            {
                return;
            }

            // do change
            action(targetPoint);
        }


        #region private fields

        private readonly IDiagramModel diagram;
        private bool isDirty;

        private List<double> lengthList;
        private IPathfinder pathfinder;
        private ElementState state;

        private bool isSelected;

        #endregion
    }
}
