/*
 * Describes one diagram connection between two logic nodes: source and target node ids with
 * optional port names, a line type, a z-order, state flags and the end points of its segments.
 * Build fills the model from a Mindscape diagram connection, and Copy writes this model's values
 * into another instance. Both route segment updates through ReplaceSegmentList, which refills the
 * one list instance the model owns rather than swapping it.
 */
#region Using Directives

using System;
using Selsatia.Sollemex.Universal.Extensions;
using System.Collections.ObjectModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Mindscape.WpfDiagramming.Foundation;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class ConnectionModel : ModelBase, IConnectionModel
    {
        private double zorder;

        /// <summary>
        /// Created once and exposed without a setter; only its contents change, so anyone holding
        /// SegmentList keeps seeing the current segments.
        /// </summary>
        private readonly Collection<PointTuple> segmentList = new Collection<PointTuple>();


        public ConnectionModel(IIdObject idObject) : base(idObject)
        {
            // New connections start at z-order 1.
            ZOrder = 1;
        }

        public string From { get; set; }

        public string FromName { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsDesignerModified { get; set; }

        public bool IsRepositoryModified { get; set; }

        public bool IsUserModified { get; set; }

        public bool IsVirtual { get; set; }

        public string LineType { get; set; }

        public Collection<PointTuple> SegmentList => this.segmentList;

        public string To { get; set; }

        public string ToName { get; set; }

        public double ZOrder
        {
            get
            {
                return zorder;
            }
            set
            {
                // Values that differ by less than double.Epsilon count as equal; because the
                // setter only stores the field, this just skips a redundant write.
                if (Math.Abs(zorder - value) < double.Epsilon)
                {
                    return;
                }

                zorder = value;
            }
        }

        public ConnectionModel Build(DiagramConnectionBase<Mindscape.WpfDiagramming.DiagramConnectionPoint, Mindscape.WpfDiagramming.DiagramConnectionPoint, Mindscape.WpfDiagramming.DiagramConnectionPoint> diagramConnection)
        {
            if (diagramConnection == null)
            {
                throw new ArgumentNullException(nameof(diagramConnection));
            }

            IDiagramConnectionPoint fromConnectionPoint = diagramConnection.FromConnectionPoint;
            IDiagramConnectionPoint toConnectionPoint = diagramConnection.ToConnectionPoint;

            // These casts require both ends to be attached to LogicNodeViewModel instances and
            // throw InvalidCastException otherwise. The port data uses 'as', so an end without a
            // LogicPortViewModel simply leaves its name unset.
            var fromNode = ((Sollemex.LogicModule.Editor.ViewModels.LogicNodeViewModel)fromConnectionPoint.Connectable).Model;
            var toNode = ((Sollemex.LogicModule.Editor.ViewModels.LogicNodeViewModel)toConnectionPoint.Connectable).Model;
            var fromLogicPort = fromConnectionPoint.Data as Sollemex.LogicModule.Editor.ViewModels.LogicPortViewModel;
            var toLogicPort = toConnectionPoint.Data as Sollemex.LogicModule.Editor.ViewModels.LogicPortViewModel;

            // Each segment becomes a PointTuple holding its end point and whether it is a
            // MovableDiagramConnectionSegment.
            ReplaceSegmentList(from s in diagramConnection.Segments select new PointTuple { EndPoint = s.EndPoint, IsMoveable = s is MovableDiagramConnectionSegment });

            From = fromNode.Id.Id;
            // With no port, FromName keeps whatever value it had before; ToName below works the
            // same way.
            if (fromLogicPort != null)
            {
                FromName = fromLogicPort.Name;
            }

            To = toNode.Id.Id;
            if (toLogicPort != null)
            {
                ToName = toLogicPort.Name;
            }

            // Build always sets the line type to ElbowArrow, overwriting any earlier value.
            LineType = "ElbowArrow";
            return this;
        }

        /// <summary>
        /// Copies into the argument, not from it, so the passed model becomes a duplicate of this
        /// one. IsDeleted, IsDesignerModified and IsRepositoryModified are not copied.
        /// </summary>
        public void Copy(ConnectionModel duplicatedConnection)
        {
            if (duplicatedConnection == null)
            {
                throw new ArgumentNullException(nameof(duplicatedConnection));
            }

            duplicatedConnection.From = From;
            duplicatedConnection.To = To;
            duplicatedConnection.FromName = FromName;
            duplicatedConnection.ToName = ToName;
            duplicatedConnection.LineType = LineType;
            duplicatedConnection.IsUserModified = IsUserModified;
            duplicatedConnection.ZOrder = ZOrder;
            duplicatedConnection.IsVirtual = IsVirtual;

            // Each PointTuple is cloned so that edits to the duplicate's segments don't reach this
            // model.
            duplicatedConnection.ReplaceSegmentList(SegmentList.Select(s => new PointTuple(s)));
        }

        public void ReplaceSegmentList(System.Collections.Generic.IEnumerable<PointTuple> pointList)
        {
            // Clearing the list and then enumerating that same list would empty it, so passing the
            // model's own list returns with the list unchanged.
            if (pointList == this.segmentList)
            {
                return;
            }

            this.segmentList.Clear();
            pointList.ForEach(this.segmentList.Add);
        }
        

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
