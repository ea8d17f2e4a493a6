/*
 * Creates logic node view models and puts them on a diagram, with its inputs supplied through
 * dependency properties on a Freezable. CreateNode uses only the location of the given bounds. It
 * passes that location, NodeMetadata and ApplicationEntryPoint to the factory, clears the new
 * node's dirty flag and adds the node. When the factory throws LogicNodeException, the builder
 * logs a warning, reports an error through AsyncResultNotifier and returns null, and no node is
 * added.
 */
using System;
using System.Globalization;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.ViewModels;
using log4net;
using LogicModule.Engine.Core;
using Mindscape.WpfDiagramming.Foundation;
using Prism.Events;
using Sollemex.LogicModule.Editor.Properties;

namespace Sollemex.LogicModule.Editor.UiElements.Builder
{
    public class LogicNodeBuilder : Freezable, IDiagramNodeBuilder
    {
        public static readonly DependencyProperty ApplicationEntryPointProperty = DependencyProperty.Register(
            "ApplicationEntryPoint", typeof(ILogicApplicationEntryPoint),
            typeof(LogicNodeBuilder), new PropertyMetadata(null));

        public static readonly DependencyProperty DataPointProperty = DependencyProperty
            .Register("DataPoint", typeof(IDataPointViewModel), typeof(LogicNodeBuilder), new PropertyMetadata(null));

        public static readonly DependencyProperty NodeMetadataProperty = DependencyProperty.Register(
            "NodeMetadata", typeof(NodeMetadataModel),
            typeof(LogicNodeBuilder), new PropertyMetadata(null));

        public static readonly DependencyProperty EventAggregatorProperty =
            DependencyProperty.Register("EventAggregator", typeof(IEventAggregator), typeof(LogicNodeBuilder),
                new PropertyMetadata(null));

        public static readonly DependencyProperty AsyncResultNotifierProperty = DependencyProperty.Register(
            "AsyncResultNotifier", typeof(IAsyncResultNotifier), typeof(LogicNodeBuilder), new PropertyMetadata(null));

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LogicNodeBuilder));

        public IAsyncResultNotifier AsyncResultNotifier
        {
            get => (IAsyncResultNotifier) GetValue(AsyncResultNotifierProperty);
            set => SetValue(AsyncResultNotifierProperty, value);
        }

        public IEventAggregator EventAggregator
        {
            get => (IEventAggregator) GetValue(EventAggregatorProperty);
            set => SetValue(EventAggregatorProperty, value);
        }

        public ILogicApplicationEntryPoint ApplicationEntryPoint
        {
            get => (ILogicApplicationEntryPoint) GetValue(ApplicationEntryPointProperty);
            set => SetValue(ApplicationEntryPointProperty, value);
        }

        /// <summary>
        /// A fixed 320 by 61 size. CreateNode ignores the size of the bounds it receives and uses
        /// only their location.
        /// </summary>
        public Size DefaultSize => new Size(320d, 61d);

        public NodeMetadataModel NodeMetadata
        {
            get => (NodeMetadataModel) GetValue(NodeMetadataProperty);
            set => SetValue(NodeMetadataProperty, value);
        }

        public void CreateNode(IDiagramModel diagram, Rect bounds)
        {
            CreateNodeViewModelAndAddItToDiagram(diagram, bounds.Location);
        }

        /// <summary>
        /// Returns the added node, or null when creation failed with LogicNodeException. Other
        /// exceptions from the factory are not caught. A null diagram throws before the factory is
        /// called.
        /// </summary>
        public LogicNodeViewModel CreateNodeViewModelAndAddItToDiagram(IDiagramModel diagram, Point location)
        {
            if (diagram == null)
            {
                throw new ArgumentNullException(nameof(diagram));
            }

            try
            {
                var logicNodeViewModel = LogicNodeViewModelFactory.Create(location, NodeMetadata,
                    ApplicationEntryPoint);

                // The dirty flag is cleared before the node is added, so the new node enters the
                // diagram marked not dirty.
                logicNodeViewModel.IsDirty = false;
                diagram.Nodes.Add(logicNodeViewModel);

                return logicNodeViewModel;
            }
            catch (LogicNodeException exception)
            {
                // Both the log entry and the notification read NodeMetadata.LocalizedName, so this
                // path needs NodeMetadata and AsyncResultNotifier to be set.
                Log.Warn(string.Format(CultureInfo.CurrentUICulture, "Could not create {0}",
                    NodeMetadata.LocalizedName), exception);
                AsyncResultNotifier.Notify(
                    string.Format(CultureInfo.CurrentUICulture, Resources.NodeCreationError,
                        NodeMetadata.LocalizedName),
                    InfoMessageEventLevel.Error);
                return null;
            }
        }

        /// <summary>
        /// Freezable requires this override to return a new instance of the concrete type. Clones
        /// and frozen copies start from this instance.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new LogicNodeBuilder();
        }
    }
}
