/*
 * Presents one port of a logic node in the diagram editor and keeps it in step with its IPortModel
 * in both directions. Setters write through to the model, mark the node dirty and often save a
 * diagram action, while handlers registered on the model's property changes push model changes
 * back into bindable properties. A value holder chosen from the effective port type edits and
 * formats the port's value, and it is rebuilt when that type changes. Right-edge ports own an
 * ordered chain of converter nodes, and RelevantPort points at the chain's last output or at the
 * port itself. Connection lookups, type checks, tooltips and the enabled state of offered
 * converters all go through that relevant port, and drag feedback flags are set per port while a
 * connection is being dragged.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;
using Sollemex.LogicModule.Editor.Utility;
using Sollemex.LogicModule.Editor.ViewModels.ValueHolders;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.ObjectModel.TypeSystem.Internal;
using Mindscape.WpfDiagramming;
using Mindscape.WpfDiagramming.Foundation;
using Prism.Commands;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    public class LogicPortViewModel : ViewModelBase, ILogicPortViewModel, IMouseOver
    {
        #region Static Fields
        /// <summary>
        /// Base horizontal offset of the right connection point; HandleConverterListChanges moves
        /// it a further 20 units left per converter, so two converters give -180.
        /// </summary>
        private const double Left = -140;
        /// <summary>
        /// Prefix of the view-settings keys for the library scroll position; GetVerticalPosition
        /// and SaveVerticalPosition append a dot and the caller's key.
        /// </summary>
        private const string VerticalPositionKey = "LogicEditor.Library.VerticalScrollPosition";
        /// <summary>
        /// Maps a port type to the factory that builds the value holder for editing and formatting
        /// values of that type; SetEffectivePortType picks from it on each type change.
        /// </summary>
        private static readonly PortTypeSelectionAlgorithm<Func<IPortType, LogicPortViewModel, IValueHolder>> ValueHolderFactory;

        /// <summary>
        /// One empty list shared by every left-edge port, given to it in place of a converter chain
        /// of its own.
        /// </summary>
        private static readonly ObservableCollection<ILogicNodeViewModel> NullConverterList;
        #endregion

        #region Fields
        /// <summary>
        /// Side of the node the port sits on; set once in the constructor, it decides whether the
        /// port carries a converter chain.
        /// </summary>
        private readonly Edge edge;

        private readonly ILogicApplicationEntryPoint logicApplicationEntryPoint;

        private readonly IPortModel model;

        private readonly ILogicNodeViewModel node;

        private bool isInputEnabled;

        private string actionMessage;

        private string caption;

        private ObservableCollection<ILogicNodeViewModel> converterList;

        /// <summary>
        /// Can be null when the port type is Any and nothing could be inferred; the current value
        /// holder is built for this type.
        /// </summary>
        private IPortType effectivePortType;

        private bool isConnected;

        private bool isDragAllowed;

        private bool isDragForbidden;

        private bool isDragOver;

        private bool isDragging;

        private bool isMouseOver;

        private bool isSimulationPopupOpen;

        private bool isVisibleEnabled;

        private Thickness rightConnectionPointMargin;

        private ElementState state;

        private bool hasValueAssigned;

        /// <summary>
        /// Cached converter entries from the node library, built on the first read of
        /// AvailableConverters and reused afterwards.
        /// </summary>
        private List<NodeMetadataViewModel> converters;

        /// <summary>
        /// When set, the next read of AvailableConverters recomputes the enabled flag of every
        /// cached converter.
        /// </summary>
        private bool updateConverters;

        private IValueHolder valueHolder;

        /// <summary>
        /// The port whose types and value stand for this one: the first output of the last
        /// converter in the chain, or this port itself.
        /// </summary>
        private ILogicPortViewModel relevantPort;

        /// <summary>
        /// Filled from the model's MinimalPortType on left-edge ports; right-edge ports keep that
        /// same model value in mostSpecificOutputPortType instead.
        /// </summary>
        private IPortType leastSpecificInputPortType;

        private IPortType mostSpecificOutputPortType;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Static initializer to add elements to static dictionaries.
        /// </summary>
        static LogicPortViewModel()
        {
            NullConverterList = new ObservableCollection<ILogicNodeViewModel>();
            // Two lookup tables, one keyed by port type class and one by name for the DATE, TIME
            // and DATETIME types. Every integer type disallows decimals, double allows up to 16,
            // the data point holder resolves its display name resolver factory from the diagram's
            // lifetime scope, and Any ports are edited as strings with object as the value type.
            ValueHolderFactory = new PortTypeSelectionAlgorithm<Func<IPortType, LogicPortViewModel, IValueHolder>>
            {
                TypedDictionary = new Dictionary<Type, Func<IPortType, LogicPortViewModel, IValueHolder>>
                {
                    { typeof(BoolPortType), (type, portViewModel) => new BoolValueHolder(portViewModel, typeof(bool)) },
                    { typeof(DateTimePortType), (type, portViewModel) => new DateTimeValueHolder(portViewModel, typeof(System.DateTime)) },
                    { typeof(TimeSpanPortType), (type, portViewModel) => new TimeSpanValueHolder(portViewModel, typeof(TimeSpan)) },
                    { typeof(BytePortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(byte)) { AllowDecimals = false } },
                    { typeof(IntPortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(int)) { AllowDecimals = false } },
                    { typeof(UShortPortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(ushort)) { AllowDecimals = false } },
                    { typeof(UIntPortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(uint)) { AllowDecimals = false } },
                    { typeof(LongPortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(long)) { AllowDecimals = false } },
                    { typeof(ULongPortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(ulong)) { AllowDecimals = false } },
                    { typeof(EnumPortType), (type, portViewModel) => new EnumValueHolder(portViewModel, typeof(string)) },
                    { typeof(DoublePortType), (type, portViewModel) => new NumericValueHolder(portViewModel, typeof(double)) { AllowDecimals = true, DecimalLimit = 16 } },
                    { typeof(StringPortType), (type, portViewModel) => new StringValueHolder(portViewModel, typeof(string)) },
                    { typeof(StructPortType), (type, portViewModel) => new StructValueHolder(type, portViewModel, typeof(IDictionary<string, object>)) },
                    { typeof(DataPointPortType), (type, portViewModel) => new DataPointValueHolder(portViewModel, portViewModel.LifetimeScope.Resolve<IDataPointDisplayNameResolverFactory>()) },
                    { typeof(AnyPortType), (type, portViewModel) => new StringValueHolder(portViewModel, typeof(object)) }
                },
                NamedDictionary = new Dictionary<string, Func<IPortType, LogicPortViewModel, IValueHolder>>
                {
                    { "DATE", (type, portViewModel) => new DateValueHolder(portViewModel, typeof(System.DateTime)) },
                    { "TIME", (type, portViewModel) => new TimeValueHolder(portViewModel, typeof(TimeSpan)) },
                    { "DATETIME", (type, portViewModel) => new DateTimeValueHolder(portViewModel, typeof(System.DateTime)) }
                }
            };
        }

        /// <summary>
        /// Throws for a null model or parent; the edge is not checked. Visibility may be toggled
        /// only on ports that are neither required nor the title parameter, and input mode only on
        /// non-required input ports.
        /// </summary>
        public LogicPortViewModel(IPortModel model, Edge edge, ILogicNodeViewModel parent)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            this.model = model;
            // A port loaded with a stored value starts as having one, which is what
            // CanExecuteReset checks.
            hasValueAssigned = this.model.Value != null;
            this.edge = edge;
            node = parent;

            logicApplicationEntryPoint = parent.LogicApplicationEntryPoint;

            OpenSimulationPopupCommand = new DelegateCommand(OpenSimulationPopup);
            RemoveCommand = new DelegateCommand<ILogicNodeViewModel>(DeleteConverter);
            UnchainCommand = new DelegateCommand<ILogicNodeViewModel>(_ => { }, _ => false);
            AddConverterCommand = new DelegateCommand<NodeMetadataViewModel>(AddConverter);
            CloseSimulationPopupCommand = new DelegateCommand(() => IsSimulationPopupOpen = false);
            ResetParameterCommand = new DelegateCommand(ExecuteReset, CanExecuteReset);
            isVisibleEnabled = !this.model.IsRequired && !this.model.IsTitleParameter;
            isInputEnabled = !this.model.IsRequired && this.model.InputOrOutput == global::LogicModule.Engine.Core.PortType.Input;

            // Left-edge ports take the shared empty list and are their own relevant port.
            // Right-edge ports get a private chain and run the change handler once, so
            // RelevantPort, the connection point margin and the width are set before any converter
            // is added.
            if (this.edge == Edge.Left)
            {
                converterList = NullConverterList;
                relevantPort = this;
                leastSpecificInputPortType = this.model.MinimalPortType;
            }
            else
            {
                converterList = new ObservableCollection<ILogicNodeViewModel>();
                mostSpecificOutputPortType = this.model.MinimalPortType;
                HandleConverterListChanges(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            // Builds the first value holder for the model's type; if that type is null it equals
            // the still-null field and SetEffectivePortType returns early without a holder.
            SetEffectivePortType(this.model.EffectivePortType);
            SetEffectivePortType(this.model.EffectivePortType);

            // Makes the first read of AvailableConverters compute the enabled flags.
            updateConverters = true;

            // Subscriptions are collected through AddDisposable and so follow this object's
            // lifetime.
            RegisterWeakEvents();
        }
        #endregion

        /// <summary>
        /// Raised by OnNotification after ActionMessage already holds the message text.
        /// </summary>
        public event EventHandler Notification;

        #region Public Properties
        public static string RemoveHeaderText => Resources.RemoveHeaderText;

        public static string UnchainHeaderText => Resources.UnchainHeaderText;

        public string ActionMessage
        {
            get => actionMessage;
            private set => SetProperty(ref actionMessage, value);
        }

        public ICommand AddConverterCommand { get; set; }

        /// <summary>
        /// Returns null while no node library controller is available. The list is built once from
        /// library converters that pass the diagram's version filter, each wired to this port's
        /// AddConverterCommand; afterwards only the enabled flags are refreshed, and only when
        /// updateConverters is set.
        /// </summary>
        public IEnumerable<NodeMetadataViewModel> AvailableConverters
        {
            get
            {
                if (converters == null)
                {
                    if (logicApplicationEntryPoint?.NodeLibraryController != null)
                    {
                        converters = logicApplicationEntryPoint.NodeLibraryController.Value.LogicNodes
                            .Where(x => x != null && x.IsConverter && Node.Diagram.LibraryViewModel.VersionFilter(x))
                            .Select(x => new NodeMetadataViewModel(x) { AddConverterCommand = AddConverterCommand })
                            .ToList();
                    }
                }

                if (updateConverters && converters != null)
                {
                    updateConverters = false;
                    // The ports currently fed by the end of this port's chain, taken once for all
                    // converters below.
                    var listOfRelevantPorts = RelevantPort.GetConnectedPorts().ToList();
                    foreach (var nodeMetadataModel in converters)
                    {
                        // A converter is enabled when it has an input type the relevant port can
                        // feed and its output type fits every downstream port; with nothing
                        // connected only the input side counts. Example: relevant port of type A
                        // connected to two inputs, a converter from A to B is enabled only if B
                        // passes CheckType against both.
                        nodeMetadataModel.IsEnabled = nodeMetadataModel.Model.ConverterInformation.Value.InputType != null &&
                            RelevantPort.CheckType(nodeMetadataModel.Model.ConverterInformation.Value.InputType, Edge.Left) &&
                            (!listOfRelevantPorts.Any() || listOfRelevantPorts.All(p => p.CheckType(nodeMetadataModel.Model.ConverterInformation.Value.OutputType, Edge.Right)));
                    }
                }

                return converters;
            }
        }

        /// <summary>
        ///     Gets or sets the caption.
        /// </summary>
        /// <value>
        ///     The caption.
        /// </value>
        public string Caption
        {
            get
            {
                // Explicit caption first, then the model's name for the UI culture's two-letter
                // language code, then the raw port name.
                return caption ?? model.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? Name;
            }

            set => SetProperty(ref caption, value);
        }

        public ICommand CloseSimulationPopupCommand { get; private set; }

        public ObservableCollection<ILogicNodeViewModel> ConverterList
        {
            get => converterList;

            set
            {
                // A new list recomputes the relevant port, connection point margin and width from
                // its contents.
                if (SetProperty(ref converterList, value))
                {
                    HandleConverterListChanges(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    this.RaisePropertyChanged(() => ConverterList);
                    this.RaisePropertyChanged(() => ToolTipText);
                    this.RaisePropertyChanged(() => TooltipLines);
                }
            }
        }

        public Edge Edge => edge;

        public bool IsLeft => edge == Edge.Left;

        public bool IsRight => edge == Edge.Right;

        public IPortType EffectivePortType
        {
            get => effectivePortType;

            // Warning: The effective input port type may be null.
            // This may occur, if the port type is Any and no type could be infered.
            // Check for null values when accessing the effective port type!
            set
            {
                // The Equals guard matters because the model write below raises a change that
                // reaches HandleEffectivePortTypeChange, which calls back into this setter.
                if (Equals(effectivePortType, value))
                {
                    return;
                }

                // Rebuilds the value holder first, then stores the type in the model, marks the
                // node dirty and has the offered converters re-evaluated.
                SetEffectivePortType(value);
                model.EffectivePortType = value;
                Node.IsDirty = true;
                NotifyAvailableConvertersChanged();
                this.RaisePropertyChanged(() => EffectivePortType);
                this.RaisePropertyChanged(() => TooltipLines);
            }
        }

        public ILifetimeScope LifetimeScope => Node.Diagram.LifetimeScope;

        public bool HasValueAssigned
        {
            get => hasValueAssigned;
            set
            {
                if (SetProperty(ref hasValueAssigned, value))
                {
                    ResetParameterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsConnected
        {
            get => isConnected;

            set
            {
                // Unchanged values do nothing. A change is mirrored to the model, and the
                // converter refresh is queued at ContextIdle priority, after higher-priority
                // dispatcher work.
                if (value.Equals(isConnected))
                {
                    return;
                }

                model.IsConnected = value;

                isConnected = value;
                this.RaisePropertyChanged(() => IsConnected);
                Dispatch.Action(NotifyAvailableConvertersChanged, DispatcherPriority.ContextIdle, true);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is drag allowed.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is drag allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsDragAllowed
        {
            get => isDragAllowed;

            set => SetProperty(ref isDragAllowed, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is drag forbidden.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is drag forbidden; otherwise, <c>false</c>.
        /// </value>
        public bool IsDragForbidden
        {
            get => isDragForbidden;

            set => SetProperty(ref isDragForbidden, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is drag over.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is drag over; otherwise, <c>false</c>.
        /// </value>
        public bool IsDragOver
        {
            get => isDragOver;

            set => SetProperty(ref isDragOver, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is dragging.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is dragging; otherwise, <c>false</c>.
        /// </value>
        public bool IsDragging
        {
            get => isDragging;

            set => SetProperty(ref isDragging, value);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is in input mode.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is input mode; otherwise, <c>false</c>.
        /// </value>
        public bool IsInput
        {
            get => model.IsInput;

            set
            {
                // The view is not notified here: the model's IsInput change reaches
                // HandleVisibilityChange and the ResetParameterVisibility handler registered in
                // RegisterWeakEvents.
                if (model.IsInput == value)
                {
                    return;
                }

                model.IsInput = value;

                node.IsDirty = true;
                // Saves with an action naming the direction of the switch and the port's caption.
                Node.Diagram.SaveChanges(value ? DiagramAction.PortParameterToInput : DiagramAction.PortInputToParameter, new LocalizationElement(Caption));
            }
        }

        public bool IsInputEnabled
        {
            get => isInputEnabled;
            set
            {
                if (SetProperty(ref isInputEnabled, value))
                {
                    ResetParameterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the mouse over the port.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is mouse over; otherwise, <c>false</c>.
        /// </value>
        public bool IsMouseOver
        {
            get => isMouseOver;

            set => SetProperty(ref isMouseOver, value);
        }

        public bool IsSimulationPopupOpen
        {
            get => isSimulationPopupOpen;
            set => SetProperty(ref isSimulationPopupOpen, value);
        }

        public bool IsVisible
        {
            get => model.IsVisible;

            set
            {
                if (model.IsVisible == value)
                {
                    return;
                }

                model.IsVisible = value;

                // Hiding a port removes its whole converter chain. Reverse buffers the list first,
                // so deleting converters inside the loop does not disturb the enumeration, and
                // deletion runs from the last converter back to the first.
                if (!value)
                {
                    // Remove all converters of this port.
                    foreach (ILogicNodeViewModel converter in ((IEnumerable<ILogicNodeViewModel>)ConverterList).Reverse())
                    {
                        node.Diagram.DeleteConverter(converter);
                    }

                    // Leaves the list empty whatever DeleteConverter did to it.
                    ConverterList.Clear();
                }

                node.IsDirty = true;
                // Like IsInput, the view hears of the change through HandleVisibilityChange, not
                // from this setter.
                Node.Diagram.SaveChanges(value ? DiagramAction.PortVisible : DiagramAction.PortInvisible, new LocalizationElement(Caption));
            }
        }

        public bool IsVisibleEnabled
        {
            get => isVisibleEnabled;
            set => SetProperty(ref isVisibleEnabled, value);
        }

        public IPortType LeastSpecificInputPortType
        {
            get => leastSpecificInputPortType;
            set
            {
                // Both minimal-type setters write the same model property. The model's change then
                // reaches HandleMinimalPortTypeChange, which copies it back into this field,
                // already equal by then.
                if (Equals(value, leastSpecificInputPortType))
                {
                    return;
                }

                leastSpecificInputPortType = value;
                model.MinimalPortType = value;
                node.IsDirty = true;
                this.RaisePropertyChanged(() => LeastSpecificInputPortType);
                this.RaisePropertyChanged(() => TooltipLines);
            }
        }

        public IPortType MostSpecificOutputPortType
        {
            get => mostSpecificOutputPortType;
            set
            {
                if (Equals(value, mostSpecificOutputPortType))
                {
                    return;
                }

                // Right-edge counterpart of LeastSpecificInputPortType, stored in the same model
                // property.
                mostSpecificOutputPortType = value;
                model.MinimalPortType = value;
                node.IsDirty = true;
                this.RaisePropertyChanged(() => MostSpecificOutputPortType);
                this.RaisePropertyChanged(() => TooltipLines);
            }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public IPortModel Model => model;

        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string Name => Model.Name;

        /// <summary>
        ///     Gets the node.
        /// </summary>
        /// <value>
        ///     The node.
        /// </value>
        public ILogicNodeViewModel Node => node;

        /// <summary>
        /// Gets the command that opens the simulation popup.
        /// </summary>
        /// <value>
        /// The command that opens the simulation popup.
        /// </value>
        public ICommand OpenSimulationPopupCommand { get; }

        public int Order
        {
            get => model.DisplayOrder;

            set
            {
                if (model.DisplayOrder == value)
                {
                    return;
                }

                // Display order is written to the model without marking the node dirty or saving.
                model.DisplayOrder = value;
                this.RaisePropertyChanged(() => Order);
            }
        }

        public string ToolTipText
        {
            get
            {
                // Reads the relevant port's holder, so a port with converters shows the value at
                // the end of its chain. Returns null when that text is empty or whitespace,
                // otherwise "Caption: text".
                var valueAsLongText = RelevantPort.ValueHolder.ValueAsLongText;
                if (string.IsNullOrWhiteSpace(valueAsLongText))
                {
                    return null;
                }

                return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", Caption, valueAsLongText);
            }
        }

        /// <summary>
        /// Also comes from the relevant port, so every change of RelevantPort or of the chain
        /// raises TooltipLines again.
        /// </summary>
        public IList<KeyValuePair<string, string>> TooltipLines => RelevantPort.ValueHolder.TooltipLines;

        /// <summary>
        /// Gets the port maximum width.
        /// </summary>
        /// <value>
        /// The port maximum width.
        /// </value>
        public double PortMaxWidth => 149.0 + ConverterList.Count * 20;

        /// <summary>
        /// Gets the visibility of reset parameter button.
        /// </summary>
        /// <value>
        /// The visibility of reset parameter button.
        /// </value>
        public Visibility ResetParameterVisibility => IsInput ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Gets the command to reset parameter.
        /// </summary>
        /// <value>
        /// The command to reset parameter.
        /// </value>
        public ICommand ResetParameterCommand { get; }

        /// <summary>
        ///     Gets or sets the remove command.
        /// </summary>
        public ICommand RemoveCommand { get; set; }

        /// <summary>
        /// Gets or sets the margin of the connection point.
        /// </summary>
        /// <value>
        /// The margin.
        /// </value>
        public Thickness RightConnectionPointMargin
        {
            get => rightConnectionPointMargin;
            set => SetProperty(ref rightConnectionPointMargin, value);
        }

        /// <summary>
        ///     Gets or sets the save action.
        /// </summary>
        public Action SaveAction { get; set; }

        public ElementState State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        public bool IsOpen { get; set; }

        /// <summary>
        ///     Gets or sets the unchain command.
        /// </summary>
        public ICommand UnchainCommand { get; set; }

        /// <summary>
        /// Gets the value holder.
        /// </summary>
        /// <value>
        /// The value holder.
        /// </value>
        public IValueHolder ValueHolder
        {
            get => valueHolder;

            set
            {
                // The old holder is disposed only when a different holder was actually stored.
                var oldValueHolder = valueHolder as IDisposable;
                if (SetProperty(ref valueHolder, value) && oldValueHolder != null)
                {
                    oldValueHolder.Dispose();
                }
            }
        }

        public ILogicPortViewModel RelevantPort
        {
            get => relevantPort;
            private set
            {
                // Only RecalculateRelevantPort sets this after construction; a change refreshes
                // the tooltip lines, which are read through it.
                if (SetProperty(ref relevantPort, value))
                {
                    this.RaisePropertyChanged(() => TooltipLines);
                }
            }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Overload that leaves out invalid connections.
        /// </summary>
        public static IEnumerable<ILogicPortViewModel> GetPortsConnectedViaConnection(LogicPortViewModel port) => GetPortsConnectedViaConnection(port, false);

        /// <summary>
        /// Returns nothing for an unconnected port or one without a matching connection point on
        /// its node. A left-edge port takes each connection's source and a right-edge port its
        /// target, and each of those is mapped to its own relevant port. The result is a deferred
        /// query, evaluated only when enumerated.
        /// </summary>
        public static IEnumerable<ILogicPortViewModel> GetPortsConnectedViaConnection(LogicPortViewModel port, bool withInvalidConnections)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            if (!port.IsConnected)
            {
                return Enumerable.Empty<LogicPortViewModel>();
            }

            // Matches the connection point that holds this exact port instance.
            var connectionPoint = port.Node.ConnectionPoints.OfType<LogicConnectionPointViewModel>().FirstOrDefault(cp => cp.PortViewModel == port);
            if (connectionPoint == null)
            {
                return Enumerable.Empty<LogicPortViewModel>();
            }

            return connectionPoint.Connections.OfType<ConnectionViewModel>()
                .Where(connection => connection != null && connection.FromConnectionPoint != null && connection.ToConnectionPoint != null && (withInvalidConnections || connection.IsValid))
                .Select(connection => (port.Edge == Edge.Left ? connection.FromConnectionPoint.Data : connection.ToConnectionPoint.Data) as ILogicPortViewModel)
                .Select(p => p.RelevantPort);
        }

        /// <summary>
        ///     Resets the drag display.
        /// </summary>
        public void CancelDragConnection()
        {
            // Clears all four drag feedback flags together.
            IsDragOver = false;
            IsDragging = false;
            IsDragAllowed = false;
            IsDragForbidden = false;
        }

        /// <summary>
        ///     Starts a drag connection.
        /// </summary>
        /// <param name="startPort">The start port.</param>
        public void StartDragConnection(LogicPortViewModel startPort)
        {
            // Sets this port's drag feedback for a drag begun at startPort. Ports on the same node
            // or the same edge are forbidden, except on the port being dragged from; otherwise
            // CheckType decides, and a port that is itself dragging never shows as allowed.
            if (startPort == null)
            {
                return;
            }

            // A left-edge port in parameter mode accepts no connection and keeps its flags as they
            // are.
            if (Edge == Edge.Left && !IsInput)
            {
                return;
            }

            if (startPort.Node == Node)
            {
                IsDragForbidden = !IsDragging;
                return;
            }

            if (startPort.Edge == Edge)
            {
                IsDragForbidden = !IsDragging;
                return;
            }

            var enabled = CheckType(startPort);
            IsDragAllowed = enabled && !IsDragging;
            IsDragForbidden = !enabled;
        }

        /// <summary>
        /// Notifies the available converters changed.
        /// </summary>
        public void NotifyAvailableConvertersChanged()
        {
            // Only flags the cache and announces the change; the enabled states are recomputed
            // when AvailableConverters is next read.
            updateConverters = true;
            this.RaisePropertyChanged(() => AvailableConverters);
        }

        /// <summary>
        /// Gets the vertical position.
        /// </summary>
        /// <param name="key">The key.</param>
        public double GetVerticalPosition(string key)
        {
            // Example: key "Foo" reads the setting
            // "LogicEditor.Library.VerticalScrollPosition.Foo"; a missing setting gives 0.
            var name = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", VerticalPositionKey, key);
            if (!Node.Diagram.ViewSettingsRepository.Contains(name))
            {
                return 0;
            }

            return Node.Diagram.ViewSettingsRepository.Get<double>(name);
        }

        /// <summary>
        /// Saves the vertical position.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="newValue">The new value.</param>
        public void SaveVerticalPosition(string key, double newValue)
        {
            // Writes under the same key scheme that GetVerticalPosition reads.
            Node.Diagram.ViewSettingsRepository.Set(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", VerticalPositionKey, key), newValue);
        }

        public void SetValue(object newValue)
        {
            SetValue(newValue, false);
        }

        public void SetValue(object newValue, bool suppressSave)
        {
            try
            {
                // Output values go straight to the model, with no equality check and no save.
                // Input values are skipped when equal, then saved unless suppressSave is set, in
                // which case the node is marked clean instead.
                if (model.InputOrOutput == global::LogicModule.Engine.Core.PortType.Output)
                {
                    // Write outputs directly to the model.
                    Model.Value = newValue;
                }
                else
                {
                    // Only change model value when value differs.
                    if (IfValueAreEqual(Model.Value, newValue))
                    {
                        return;
                    }

                    Model.Value = newValue;
                    // A title parameter also renames its node, using the value holder's short
                    // text.
                    if (model.IsTitleParameter)
                    {
                        ((Contracts.Internal.ILogicNode)node).Name = valueHolder.ValueAsShortText;
                    }

                    if (suppressSave)
                    {
                        Node.IsDirty = false;
                    }
                    else
                    {
                        OnSaveRequest();
                    }
                }

                // Reached only for outputs and changed inputs.
                this.RaisePropertyChanged(() => ToolTipText);
                HasValueAssigned = model.Value != null;
            }
            catch (FormatException)
            {
                // A conversion failure during assignment leaves HasValueAssigned as it was and is
                // reported through Notification with a fixed message; the same happens for the two
                // catches below.
                OnNotification(Resources.LogicPortViewModel_FormatExceptionDuringSetValue);
            }
            catch (InvalidCastException)
            {
                OnNotification(Resources.LogicPortViewModel_FormatExceptionDuringSetValue);
            }
            catch (OverflowException)
            {
                OnNotification(Resources.LogicPortViewModel_FormatExceptionDuringSetValue);
            }
        }

        public void OnNotification(string message)
        {
            // Stored before the event is raised so handlers can read the message from
            // ActionMessage.
            ActionMessage = message;
            Notification?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<LogicPortViewModel> SameTypePorts()
        {
            // A port with no same-type partners stands alone. Otherwise each partner name is
            // looked up among the node's outputs and then its inputs, the first match is taken and
            // names without a match are dropped; the query is deferred.
            if (!model.SameTypePorts.Any())
            {
                return new[] { this };
            }

            return model.SameTypePorts.Select(x => node.PropertyOutputs.OfType<LogicPortViewModel>().Concat(node.PropertyInputs.OfType<LogicPortViewModel>()).FirstOrDefault(x1 => x1.Model.Name == x.Name)).Where(x => x != null);
        }

        /// <summary>
        ///     Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Example: a left port "In" on node "Add" gives "<-Add\In", a right port "Out" gives
            // "Add\Out->".
            var toString = edge == Edge.Left ? "<-{0}\\{1}" : "{0}\\{1}->";
            return string.Format(CultureInfo.CurrentCulture, toString, ((Contracts.Internal.ILogicNode)node).Name, Name);
        }

        public override void Dispose()
        {
            // Disposes the base resources first, then the current value holder.
            base.Dispose();
            (valueHolder as IDisposable)?.Dispose();
        }
        #endregion

        #region Converter supporting methods

        /// <summary>
        ///     Returns the ports connected to the instance.
        /// </summary>
        /// <returns>
        ///     The port on the other side of the connection or the output of a converter to the node if it has one.
        /// </returns>
        /// <exception cref="InvalidOperationException">A downstream available converter could not be identified</exception>
        public IEnumerable<ILogicPortViewModel> GetConnectedPorts(bool withInvalidConnections = false)
        {
            // A converter node's ports resolve along the chain hanging off the parent node's
            // output named PortName. Its input is fed by that parent output when it is the first
            // converter, otherwise by the previous converter's output. Its output feeds the next
            // converter's input, or, for the last converter, whatever the parent output is
            // connected to.
            if (Node.Model.IsConverter)
            {
                var parentNode = node.Diagram.Diagram.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(n => n.Model.Id.Id == node.Model.ParentNode);
                if (parentNode == null)
                {
                    // A parent missing from the diagram means no connected ports.
                    return new LogicPortViewModel[0];
                }

                // First throws InvalidOperationException when the parent has no output of this
                // name or the named previous or next converter is not in the chain.
                var output = parentNode.NodeOutputs.OfType<LogicPortViewModel>().First(p => p.Name == node.Model.PortName);
                if (edge == Edge.Left)
                {
                    if (node.Model.PreviousNode == node.Model.ParentNode)
                    {
                        return new[] { output };
                    }

                    var targetNode = output.ConverterList.First(x => x.Model.Id.Id == node.Model.PreviousNode);
                    return new[] { targetNode.NodeOutputs.OfType<LogicPortViewModel>().First() };
                }

                if (string.IsNullOrEmpty(node.Model.NextNode))
                {
                    return GetPortsConnectedViaConnection(output, withInvalidConnections);
                }

                var targetNodeViewModel = output.ConverterList.First(x => x.Model.Id.Id == node.Model.NextNode);
                return new[] { targetNodeViewModel.NodeInputs.OfType<LogicPortViewModel>().First() };
            }

            // A port with converters feeds the head of its chain, the converter whose previous
            // node is its parent.
            if (converterList.Any())
            {
                return new[] { converterList.First(x => x.Model.PreviousNode == x.Model.ParentNode).NodeInputs.OfType<LogicPortViewModel>().First() };
            }

            // Without converters, the result is the ports on the other ends of this port's
            // connections.
            return GetPortsConnectedViaConnection(this, withInvalidConnections);
        }

        /// <summary>
        /// Decides whether sourcePort and this port may be connected. Whichever is on the left edge
        /// is treated as the input and the other as the output, both through their relevant ports.
        /// If the output declares a most specific type, it must be assignable to the input's
        /// effective type; for example, output type A and input type B connect only if A is
        /// assignable to B.
        /// </summary>
        public bool CheckType(LogicPortViewModel sourcePort)
        {
            var port = sourcePort.Edge == Edge.Left ? sourcePort : this;

            var localPort = (sourcePort.Edge == Edge.Left ? this : sourcePort).RelevantPort;
            var remotePort = port.RelevantPort;
            if (localPort.MostSpecificOutputPortType != null)
            {
                return localPort.MostSpecificOutputPortType.IsAssignableTo(remotePort.EffectivePortType);
            }

            // Without a declared output type, the connection is allowed when the two types are
            // assignable in either direction. The effective type can be null for an uninferred Any
            // port, so it is only dereferenced when set.
            return remotePort.LeastSpecificInputPortType.IsAssignableTo(localPort.EffectivePortType) || localPort.EffectivePortType?.IsAssignableTo(remotePort.LeastSpecificInputPortType) == true;
        }

        /// <summary>
        /// Checks a bare type against this port's relevant port and throws for null. With Left the
        /// type is the input it would feed: a declared most specific output type must be assignable
        /// to it, otherwise it must be assignable one way or the other with the effective type.
        /// With Right it must be assignable either way with the least specific input type.
        /// AvailableConverters uses Left for a converter's input and Right for its output.
        /// </summary>
        public bool CheckType(IPortType sourcePortType, Edge localEdge)
        {
            if (sourcePortType == null)
            {
                throw new ArgumentNullException(nameof(sourcePortType));
            }

            if (localEdge == Edge.Left)
            {
                var remotePort = sourcePortType;
                var localPort = relevantPort;
                if (localPort.MostSpecificOutputPortType != null)
                {
                    return localPort.MostSpecificOutputPortType.IsAssignableTo(remotePort);
                }

                return remotePort.IsAssignableTo(localPort.EffectivePortType) || localPort.EffectivePortType.IsAssignableTo(remotePort);
            }

            var localPort2 = relevantPort;
            var remotePort2 = sourcePortType;
            return localPort2.LeastSpecificInputPortType.IsAssignableTo(remotePort2) || remotePort2.IsAssignableTo(localPort2.LeastSpecificInputPortType);
        }
        #endregion
        /// <summary>
        /// The relevant port is the first output of the converter whose NextNode is empty, the end
        /// of the chain. With no such converter, or one without outputs, the port stands for
        /// itself.
        /// </summary>
        internal void RecalculateRelevantPort()
        {
            var endOfTheRow = converterList.FirstOrDefault(x => string.IsNullOrEmpty(x.Model.NextNode));
            if (endOfTheRow == null)
            {
                RelevantPort = this;
                return;
            }

            var outputPort = endOfTheRow.NodeOutputs.OfType<ILogicPortViewModel>().FirstOrDefault();
            RelevantPort = outputPort ?? this;
        }

        /// <summary>
        /// Default save after an input value change: marks the node dirty and saves as a node
        /// parameter change; being virtual, a derived view model can replace it.
        /// </summary>
        protected virtual void OnSaveRequest()
        {
            Node.IsDirty = true;
            Node.Diagram.SaveChanges(DiagramAction.NodeParameterChanged);
        }

        /// <summary>
        /// Appends the converter after the chain's last converter, or directly after the node when
        /// the chain is empty, by handing this port, the library model and that predecessor to the
        /// diagram's CreateConverter.
        /// </summary>
        private void AddConverter(NodeMetadataViewModel nodeMetadataViewModel)
        {
            if (node == null)
            {
                throw new InvalidOperationException("Parent on logic port view model is null");
            }

            if (node.Diagram == null)
            {
                throw new InvalidOperationException("Diagram on node view model base is null");
            }

            var targetNode = ConverterList.LastOrDefault() ?? Node;
            Node.Diagram.CreateConverter(this, nodeMetadataViewModel.Model, targetNode);
            this.RaisePropertyChanged(() => TooltipLines);
        }

        /// <summary>
        /// Removes one converter through the diagram and saves as ConverterRemoved; tooltip lines
        /// are refreshed because they come from the relevant port.
        /// </summary>
        private void DeleteConverter(ILogicNodeViewModel converter)
        {
            if (node == null)
            {
                throw new InvalidOperationException("Parent on logic port view model is null");
            }

            if (node.Diagram == null)
            {
                throw new InvalidOperationException("Diagram on node view model base is null");
            }

            Node.Diagram.DeleteConverter(converter);
            Node.Diagram.SaveChanges(DiagramAction.ConverterRemoved);
            this.RaisePropertyChanged(() => TooltipLines);
        }

        /// <summary>
        /// Two boxed doubles are compared by their numeric difference; any other pair goes through
        /// object.Equals, so two nulls count as equal and null against a value does not.
        /// </summary>
        private static bool IfValueAreEqual(object value, object secValue)
        {
            bool returnValue;
            if (secValue is double && value is double)
            {
                returnValue = Math.Abs((double)value - (double)secValue) < double.Epsilon;
            }
            else
            {
                returnValue = Equals(value, secValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Opens the simulation popup.
        /// </summary>
        private void OpenSimulationPopup()
        {
            // The popup opens only when the node has a simulation facade.
            if (Node?.SimulationNodeFacade != null)
            {
                IsSimulationPopupOpen = true;
            }
        }

        private void SetEffectivePortType(IPortType portType)
        {
            // Reference comparison: the same type instance keeps the existing holder, while a new
            // one disposes the current holder and stores one built for the new type.
            if (effectivePortType == portType)
            {
                return;
            }

            (ValueHolder as IDisposable)?.Dispose();
            effectivePortType = portType;
            // The port passes itself to the factory, so a holder can read from it, such as the
            // data point holder resolving a service from its lifetime scope.
            var portTypeType = ValueHolderFactory.Select(portType);
            ValueHolder = portTypeType(portType, this);
        }

        private void HandleEffectivePortTypeChange(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Follows the model only when it differs, so the model write in the EffectivePortType
            // setter does not loop back.
            if (EffectivePortType != model.EffectivePortType)
            {
                EffectivePortType = model.EffectivePortType;
            }
        }

        private void HandlePortTypeChange(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Re-runs type inference for the whole node, then recomputes the relevant port before
            // the tooltip lines are refreshed.
            TypeInferenceHelper.RecalculateTypeInferenceForNode(Node);
            RecalculateRelevantPort();
            this.RaisePropertyChanged(() => TooltipLines);
        }

        private void HandleVisibilityChange(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Lets the node react to this port's visibility first, then refreshes IsVisible,
            // IsInput and the reset command, since input mode decides whether reset is possible.
            node.UpdateVisibility(this);
            this.RaisePropertyChanged(() => IsVisible);
            this.RaisePropertyChanged(() => IsInput);
            ResetParameterCommand.RaiseCanExecuteChanged();
        }

        private void HandleModelValueChange(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            try
            {
                // Runs for Value and SourceEntity changes. A value the holder cannot take is shown
                // through the diagram's error display with the value, port name and node name.
                HasValueAssigned = model.Value != null;
                valueHolder.SetValueFromModel(model.Value);
                this.RaisePropertyChanged(() => ToolTipText);
                this.RaisePropertyChanged(() => TooltipLines);
            }
            catch (InvalidCastException)
            {
                Node.Diagram.ShowError(string.Format(CultureInfo.CurrentCulture, Resources.AssignmentError, model.Value, Name, ((Contracts.Internal.ILogicNode)node).Name));
            }
            catch (FormatException)
            {
                Node.Diagram.ShowError(string.Format(CultureInfo.CurrentCulture, Resources.AssignmentError, model.Value, Name, ((Contracts.Internal.ILogicNode)node).Name));
            }
            catch (OverflowException)
            {
                Node.Diagram.ShowError(string.Format(CultureInfo.CurrentCulture, Resources.AssignmentError, model.Value, Name, ((Contracts.Internal.ILogicNode)node).Name));
            }
        }

        private void HandleConverterListChanges(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Runs on every chain change. The connection point offset and the width both move by
            // 20 per converter; for example, one converter gives a margin of -160 and a width of
            // 169.
            RecalculateRelevantPort();

            RightConnectionPointMargin = new Thickness(Left - 20 * ConverterList.Count, -9.5, 0, 0);

            this.RaisePropertyChanged(() => PortMaxWidth);
            this.RaisePropertyChanged(() => TooltipLines);

            NotifyAvailableConvertersChanged();
        }

        /// <summary>
        /// Executes the reset.
        /// </summary>
        private void ExecuteReset()
        {
            // Clearing goes through SetValue, so an input is saved and HasValueAssigned drops to
            // false.
            SetValue(null);
            ResetParameterCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Determines whether this instance [can execute reset].
        /// </summary>
        /// <returns><c>true</c> if this instance [can execute reset]; otherwise, <c>false</c>.</returns>
        private bool CanExecuteReset()
        {
            // Reset is possible only for ports in input mode that hold a value.
            return IsInput && HasValueAssigned;
        }

        /// <summary>
        /// Registers the weak events.
        /// </summary>
        private void RegisterWeakEvents()
        {
            // Each subscription returns a disposable handed to AddDisposable. Value and
            // SourceEntity share one handler, as do IsInput and IsVisible, and IsInput also
            // refreshes the reset button visibility. The converter list handler is attached to the
            // list held at construction time.
            AddDisposable(
                model.AddPropertyChangeHandler(HandleModelValueChange, () => model.Value),
                model.AddPropertyChangeHandler(HandleModelValueChange, () => model.SourceEntity),
                model.AddPropertyChangeHandler(HandleMinimalPortTypeChange, () => model.MinimalPortType),
                model.AddPropertyChangeHandler(HandlePortTypeChange, () =>  model.PortTypeInstance),
                model.AddPropertyChangeHandler(HandleVisibilityChange, () => model.IsInput),
                model.AddPropertyChangeHandler(HandleVisibilityChange, () => model.IsVisible),
                model.AddPropertyChangeHandler(HandleEffectivePortTypeChange, () => model.EffectivePortType),
                model.AddPropertyChangeHandler((s, e) => this.RaisePropertyChanged(() => TooltipLines), () => model.Metadata),
                model.AddPropertyChangeHandler((s, e) => this.RaisePropertyChanged(() => ResetParameterVisibility), () => model.IsInput),
                this.converterList.AddCollectionChangeHandler(HandleConverterListChanges)
            );
        }

        private void HandleMinimalPortTypeChange(object sender, PropertyChangedEventArgs e)
        {
            // Copies the model's minimal type into the field for this port's edge without going
            // through the setters, so nothing is written back to the model and the node is not
            // marked dirty.
            if (edge == Edge.Left)
            {
                leastSpecificInputPortType = model.MinimalPortType;
                this.RaisePropertyChanged(() => LeastSpecificInputPortType);
            }
            else
            {
                mostSpecificOutputPortType = model.MinimalPortType;
                this.RaisePropertyChanged(() => MostSpecificOutputPortType);
            }
            this.RaisePropertyChanged(() => TooltipLines);
        }
    }
}
