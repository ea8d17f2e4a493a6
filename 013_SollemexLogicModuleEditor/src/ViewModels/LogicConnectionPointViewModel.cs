/*
 * Serves as a connection point on a logic diagram node and stores its port view model in the base
 * Data slot. It forwards mouse-over, drag-over and drag-start state to that port. Adding or
 * removing a connection updates the port's IsConnected flag from the connection count left
 * afterwards. Disposing it also disposes the port and the connectable node, and does so only once.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    /// <summary>
    ///     Wrapper class around the <see cref="DiagramConnectionPoint" /> base type. This class is
    ///     necessary for storing <see cref="LogicPortViewModel" /> instances in
    ///     <see cref="DiagramConnectionPoint" /> instances.
    /// </summary>
    public class LogicConnectionPointViewModel : DiagramConnectionPoint, IMouseOver, IConnectionDragSupport, IDisposable
    {
        public LogicConnectionPointViewModel(IDiagramConnectable connectable, Edge edge)
            : base(connectable, edge)
        {
            // intentionally left empty
        }

        public LogicConnectionPointViewModel(IDiagramConnectable connectable, Edge edge, int index)
            : base(connectable, edge, index)
        {
            // intentionally left empty
        }

        public LogicConnectionPointViewModel(
            IDiagramConnectable connectable,
            Edge edge,
            ConnectionPointDirection direction)
            : base(connectable, edge, direction)
        {
            // intentionally left empty
        }

        public bool IsMouseOver
        {
            // Reads false when no port is attached, and the setter then does nothing.
            get => this.PortViewModel?.IsMouseOver == true;
            set
            {
                if (this.PortViewModel != null)
                {
                    this.PortViewModel.IsMouseOver = value;
                }
            }
        }

        public bool IsDragOver
        {
            get => this.PortViewModel?.IsDragOver == true;
            set
            {
                if (this.PortViewModel != null)
                {
                    this.PortViewModel.IsDragOver = value;
                }
            }
        }

        public LogicPortViewModel PortViewModel
        {
            // Data can hold any object; a value that is not a port reads as null here, so every
            // port-dependent member then does nothing.
            get => this.Data as LogicPortViewModel;
            set => this.Data = value;
        }

        public override void AddConnection(IDiagramConnection connection)
        {
            base.AddConnection(connection);

            if (this.PortViewModel != null)
            {
                // Read after the base call, so the flag reflects Connections as the base left it.
                this.PortViewModel.IsConnected = this.Connections.Count > 0;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Indicates if the user currently drags a
        ///     connection.
        /// </summary>
        public void StartDragConnection()
        {
            if (this.PortViewModel == null)
            {
                return;
            }

            this.PortViewModel.IsDragging = true;
        }

        public override void RemoveConnection(IDiagramConnection connection)
        {
            base.RemoveConnection(connection);

            if (this.PortViewModel != null)
            {
                // After a removal the flag turns false only once the count reaches zero.
                this.PortViewModel.IsConnected = this.Connections.Count > 0;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Repeated calls return here without disposing the port and node again, for
                // example when ConnectionViewModel disposes both of its end points.
                if (this.isDisposed)
                {
                    return;
                }

                this.isDisposed = true;

                // Tears down the port first and then, if it is disposable, the connectable node
                // the point belongs to.
                this.PortViewModel?.Dispose();

                (this.Connectable as IDisposable)?.Dispose();
            }
        }

        private bool isDisposed;
    }
}
