/*
 * Drives a step-by-step simulation of logic graphs shown in a diagram, exposing the simulated
 * clock, the speed, breakpoints and the next node to run for binding. StartSimulation must come
 * first: it creates the debugger through the injected factory, registers the graphs with its
 * runtime, attaches node facades to the diagram's nodes and converters, and starts a one-second
 * timer that refreshes the clock properties. Debugger events then move the next-node highlight and
 * the page state, while the commands call the debugger and re-query every command's enabled state.
 * StopSimulation and Dispose release the debugger, the timer and the cached facades; both read the
 * diagram, so Diagram must be set before either start or stop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Simulation;
using Sollemex.LogicModule.Editor.Utility;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Debug;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.Engine.Core.LogicPageModel;
using Mindscape.WpfDiagramming;
using Prism.Commands;
using Prism.Events;

namespace Sollemex.LogicModule.Editor.ViewModels {
    public class LogicSimulationViewModel : NotifyBindableBase, ILogicSimulationViewModel {
        /// <summary>
        /// Turns a speed index into its tooltip label, e.g. 2 gives "1x"; any index outside 0 to 9
        /// throws.
        /// </summary>
        public static Func<int, string> SpeedTranslator {
            get { return x => SpeedToolTips[x]; }
        }

        /// <summary>
        /// Speed multipliers indexed by SpeedIndex, parallel to SpeedToolTips: index 0 is 0.1,
        /// index 2 is 1 and index 9 is 3000, so both arrays must keep the same length and order.
        /// </summary>
        private readonly double[] speedMap = new [] { 0.1, 1 / 3.0, 1, 3, 10, 30, 100, 300, 1000, 3000 };
        private static readonly string[] SpeedToolTips = new [] { "1/10x", "1/3x", "1x", "3x", "10x", "30x", "100x", "300x", "1000x", "3000x" };
        private readonly Func<EditorTypeManager, IDebugger> debuggerFactoryMethod;
        private readonly IGraphController graphController;
        private readonly EditorForNodeService editorService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ITimeEmitter timerEmitter;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Facades cached by node model id, so a node and its converters each get one facade per
        /// run; DisposeFacades empties this.
        /// </summary>
        private readonly Dictionary<string, INodeFacade> nodeFacades = new Dictionary<string, INodeFacade>();
        private EditorTypeManager typeManager;
        private IDebugger debugger;
        private Diagram diagram;
        private IList<LogicGraph> graphs;
        private bool isDateTimeSelectionEnabled;
        private LogicGraphState logicPageState;
        private LogicNodeViewModel nextExecutedNode;
        private int speedIndex;
        private System.Timers.Timer timer;

        public LogicSimulationViewModel(
            IRepositoryFactory repositoryFactory,
            Func<EditorTypeManager, IDebugger> debuggerFactoryMethod,
            ITimeEmitter timerEmitter,
            IGraphController graphController,
            EditorForNodeService editorService,
            IEventAggregator eventAggregator) {
            this.repositoryFactory = repositoryFactory;
            this.debuggerFactoryMethod = debuggerFactoryMethod;
            this.timerEmitter = timerEmitter;
            typeManager = new EditorTypeManager(new GdsTypeService());
            isDateTimeSelectionEnabled = FeatureToggle.Instance["enableSettingTimeInSimulation"];

            Breakpoints = new ObservableCollection<LogicNodeViewModel>();
            StepNodeCommand = new DelegateCommand(ExecuteStepNode, CanExecuteStepNode);
            StepEventCommand = new DelegateCommand(ExecuteStepEvent, CanExecuteStepEvent);
            StopSimulationCommand = new DelegateCommand(ExecuteStop, CanExecuteStop);
            PauseSimulationCommand = new DelegateCommand(ExecutePause, CanExecutePause);
            StartSimulationCommand = new DelegateCommand(ExecuteStart, CanExecuteStart);
            ToggleBreakpointCommand = new DelegateCommand<LogicNodeViewModel>(ExecuteToggleBreakpoint, CanExecuteToggleCommand);

            // step event is disabled
            StepEventCommand = new DelegateCommand(() => { }, () => false);
            // Index 2 maps to a speed of 1 in speedMap, so a simulation starts at real time.
            speedIndex = 2;
            this.graphController = graphController;
            this.editorService = editorService;
            this.eventAggregator = eventAggregator;
        }

        public ObservableCollection<LogicNodeViewModel> Breakpoints {
            get; }

        public DateTime Date {
            get { return timerEmitter.Now.Date; }
            set {
                // Keeps the current time of day and swaps only the day, e.g. 14:30 stays 14:30 on
                // the new date; Time is not re-raised because it does not change.
                if (Date == value) return;
                timerEmitter.SetTime(value.Add(Time));
                this.RaisePropertyChanged(() => Now);
                this.RaisePropertyChanged(() => LocalNow);
                this.RaisePropertyChanged(() => Date);
            }
        }

        public Diagram Diagram {
            get { return diagram; }
            set { diagram = value; }
        }

        public bool IsDateTimeSelectionEnabled {
            get { return isDateTimeSelectionEnabled; }
            set { this.SetProperty(ref isDateTimeSelectionEnabled, value); }
        }

        public LogicNodeViewModel NextExecutedNode {
            get { return nextExecutedNode; }
            set {
                // The previous node's highlight is cleared before the new one is set, so at most
                // one node shows IsExecutedNext; the lock keeps the clear-and-set pair together
                // when setters overlap.
                lock (this) {
                    if (nextExecutedNode != null) {
                        nextExecutedNode.IsExecutedNext = false;
                    }
                    nextExecutedNode = value;
                    if (nextExecutedNode != null) {
                        nextExecutedNode.IsExecutedNext = true;
                    }
                    this.RaisePropertyChanged(() => NextExecutedNode);
                }
            }
        }

        public DateTime Now => timerEmitter.Now;

        public DateTime LocalNow => timerEmitter.Now.ToLocalTime();

        public ICommand PauseSimulationCommand { get; }

        public LogicRuntime Runtime {
            // Null until StartSimulation has created the debugger and again after it is disposed.
            get { return debugger?.LogicRuntime; }
        }

        public int SpeedIndex {
            get { return speedIndex; }
            set {
                if (SetProperty(ref speedIndex, value)) {
                    // The index is not range-checked; a value outside 0 to 9 throws here once a
                    // debugger exists.
                    debugger?.SetSpeed(speedMap[value]);
                }
            }
        }

        public ICommand StartSimulationCommand { get; }

        public ICommand StepEventCommand { get; }

        public ICommand StepNodeCommand { get; }

        public ICommand StopSimulationCommand { get; }

        public ICommand ToggleBreakpointCommand { get; }

        public TimeSpan Time {
            // Time of day as the span since midnight of the simulated clock; setting it keeps the
            // current date.
            get { return Now.Subtract(Now.Date); }
            set {
                timerEmitter.SetTime(Now.Date.Add(value));
                this.RaisePropertyChanged(() => Now);
                this.RaisePropertyChanged(() => LocalNow);
                this.RaisePropertyChanged(() => Time);
            }
        }

        protected LogicGraphState LogicPageState {
            get { return logicPageState; }
            set { SetProperty(ref logicPageState, value); }
        }

        /// <summary>
        /// Yields all six commands so that one RaiseCanExecuteChanged call refreshes every button
        /// after a state change.
        /// </summary>
        private IEnumerable<ICommand> AllCommands {
            get {
                yield return StepNodeCommand;
                yield return StepEventCommand;
                yield return PauseSimulationCommand;
                yield return StopSimulationCommand;
                yield return StartSimulationCommand;
                yield return ToggleBreakpointCommand;
            }
        }

        public override void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
            base.Dispose();
        }

        public void StartSimulation(IList<LogicPageModel> models, IList<LogicGraph> logicGraphs) {
            // Syncs the simulated clock before the timer starts, so the first refresh shows the
            // synced time.
            timerEmitter.SyncTime();
            timer = new System.Timers.Timer(1000);
            timer.Elapsed += UpdateTime;
            timer.Start();
            timer.Interval = 1000;
            // The debugger is built from the current type manager; after Dispose that field is
            // null.
            debugger = debuggerFactoryMethod(typeManager);
            debugger.SetSpeed(speedMap[speedIndex]);
            // Breaks right after creation, so the simulation begins paused: Start is enabled and
            // Pause is not until the user continues.
            ExecutePause();
            debugger.NextNodeReached += ActiveNodeChanged;
            debugger.PageStateChanged += DebuggerPageStateChanged;
            // Ready-made graphs win; only when none are passed are graphs built from a fresh
            // repository and the page models.
            graphs = logicGraphs ?? graphController.CreatePageGraphs(repositoryFactory.CreateRepository(), models);
            foreach (LogicGraph g in graphs) {
                // Every graph is given the same AppDomainId of 1 before the runtime receives them.
                g.AppDomainId = 1;
            }
            // Needs the debugger's runtime and the graphs set above, so it must stay after both.
            StartRuntime();
            SetGlobalState(ElementState.Dimmed);
            AllCommands.RaiseCanExecuteChanged();
        }

        public void StopSimulation() {
            // Releases the debugger, timer and facades first, then unhooks the facades from the
            // nodes so nothing on the diagram still points at disposed objects.
            DisposeDebugObjects();
            Breakpoints.Clear();
            foreach (var logicNodeViewModel in diagram.Nodes.OfType<ILogicNodeViewModel>()) {
                if (logicNodeViewModel.SimulationNodeFacade != null) {
                    logicNodeViewModel.SimulationNodeFacade = null;
                }
            }
            SetGlobalState(ElementState.Normal);
            NextExecutedNode = null;
            AllCommands.RaiseCanExecuteChanged();
        }

        protected virtual void Dispose(bool isDisposing) {
            // Only the explicit path clears state; a call with false does nothing.
            if (!isDisposing) return;
            typeManager = null;
            DisposeDebugObjects();
        }

        private void DisposeFacades() {
            foreach (INodeFacade facade in nodeFacades.Values) {
                facade.Dispose();
            }
            nodeFacades.Clear();
        }

        private void DisposeDebugObjects() {
            // The debugger goes first, then the timer and finally the facades built on its
            // runtime.
            DisposeDebugger();
            DisposeTimer();
            DisposeFacades();
        }

        private void DisposeTimer() {
            if (timer != null) {
                timer.Stop();
                // Detaching the handler before disposal stops further clock refreshes from this
                // timer.
                timer.Elapsed -= UpdateTime;
                timer.Dispose();
                timer = null;
            }
        }

        private void DisposeDebugger() {
            if (debugger != null) {
                debugger.Dispose();
                debugger = null;
            }
        }

        /// <summary>
        /// Handles the debugger's next-node event: an empty id clears the highlight, a node id
        /// highlights the matching view model, and a converter id is stepped over.
        /// </summary>
        private void ActiveNodeChanged(object sender, NextNodeEventArgs args) {
            // Reset active node when no more node to execute
            if (string.IsNullOrEmpty(args.NextNode)) {
                NextExecutedNode = null;
                AllCommands.RaiseCanExecuteChanged();
                return;
            }

            // Otherwise find next active node
            foreach (var logicNodeViewModel in diagram.Nodes.OfType<LogicNodeViewModel>()) {
                if (logicNodeViewModel.Model.Id.Id == args.NextNode) {
                    NextExecutedNode = logicNodeViewModel;
                    AllCommands.RaiseCanExecuteChanged();
                    return;
                }
                // Only the first output port's converters are checked; converters on other outputs
                // are not matched here.
                LogicPortViewModel firstOutput = logicNodeViewModel.NodeOutputs.OfType<LogicPortViewModel>().FirstOrDefault();
                if (firstOutput != null) {
                    // True when any converter on that port has the next id; such a step is not
                    // shown but passed at once with StepNext, so the user stops only on real
                    // nodes.
                    if (!firstOutput.ConverterList.All(converter => converter.Model.Id.Id != args.NextNode)) {
                        NextExecutedNode = null;
                        AllCommands.RaiseCanExecuteChanged();
                        debugger.StepNext();
                        return;
                    }
                }
            }
        }

        private bool CanExecutePause() {
            return debugger != null && debugger.Mode == StepMode.Running;
        }

        private bool CanExecuteStart() {
            return debugger != null && debugger.Mode == StepMode.StepMode;
        }

        private bool CanExecuteStepEvent() {
            return false;
        }

        private bool CanExecuteStepNode() {
            return NextExecutedNode != null;
        }

        private bool CanExecuteStop() {
            return false;
        }

        private bool CanExecuteToggleCommand(LogicNodeViewModel logicNodeViewModel) {
            // The node argument is ignored; breakpoints can be toggled whenever a debugger exists.
            return debugger != null;
        }

        private void DebuggerPageStateChanged(object sender, PageStateChangedEventArgs e) {
            LogicPageState = e.NewState;
        }

        private void ExecutePause() {
            debugger.Break();
            AllCommands.RaiseCanExecuteChanged();
        }

        private void ExecuteStart() {
            debugger.ContinueSimulation();
            // Once the simulation runs, the date and time fields are locked; ExecuteStop unlocks
            // them again.
            IsDateTimeSelectionEnabled = false;
            AllCommands.RaiseCanExecuteChanged();
        }

        private void ExecuteStepEvent() {
            debugger.StepEvent();
            AllCommands.RaiseCanExecuteChanged();
        }

        private void ExecuteStepNode() {
            debugger.StepNext();
            AllCommands.RaiseCanExecuteChanged();
        }

        private void ExecuteStop() {
            debugger.Break();
            IsDateTimeSelectionEnabled = true;
            AllCommands.RaiseCanExecuteChanged();
        }

        private void ExecuteToggleBreakpoint(LogicNodeViewModel nodeViewModel) {
            if (nodeViewModel == null) {
                return;
            }
            // Breakpoints are set in the debugger by model id but tracked in the collection by
            // view model, so both are updated together to stay in step.
            string key = nodeViewModel.Model.Id.Id;

            if (!Breakpoints.Contains(nodeViewModel)) {
                debugger.SetBreakpoint(key);
                Breakpoints.Add(nodeViewModel);
            }
            else {
                debugger.DeleteBreakpoint(key);
                Breakpoints.Remove(nodeViewModel);
            }
        }

        private void SetGlobalState(ElementState state) {
            // Cast throws if the diagram holds a connection of any other type, whereas nodes below
            // are filtered with OfType.
            foreach (ConnectionViewModel connectionViewModel in diagram.Connections.Cast<ConnectionViewModel>()) {
                connectionViewModel.State = state;
            }

            foreach (var logicNodeViewModel in diagram.Nodes.OfType<ILogicNodeViewModel>()) {
                logicNodeViewModel.State = state;
                foreach (LogicPortViewModel input in logicNodeViewModel.NodeInputs) {
                    input.State = state;
                }
                foreach (LogicPortViewModel output in logicNodeViewModel.NodeOutputs) {
                    output.State = state;
                }
            }
        }

        private void StartRuntime() {

            Runtime.AddLogicGraphs(graphs);
            foreach (var node in diagram.Nodes.OfType<ILogicNodeViewModel>()) {
                // A facade can be null when the runtime has no node for this id; the node then
                // gets null.
                INodeFacade facade = GetNodeFacade(node.Model.Id.Id, typeManager.GetPortType);
                node.SimulationNodeFacade = facade;
                foreach (LogicPortViewModel output in node.NodeOutputs.OfType<LogicPortViewModel>().Where(x => x.ConverterList.Any())) {
                    foreach (ILogicNodeViewModel converter in output.ConverterList) {
                        facade = GetNodeFacade(converter.Model.Id.Id, typeManager.GetPortType);
                        converter.SimulationNodeFacade = facade;
                    }
                    // Run after the converters on this port get their facades.
                    output.RecalculateRelevantPort();
                }
            }
        }

        /// <summary>
        /// Fires once a second from the timer to refresh every clock property; each property reads
        /// the time emitter afresh.
        /// </summary>
        private void UpdateTime(object sender, System.Timers.ElapsedEventArgs e) {
            this.RaisePropertyChanged(() => Now);
            this.RaisePropertyChanged(() => LocalNow);
            this.RaisePropertyChanged(() => Date);
            this.RaisePropertyChanged(() => Time);
        }

        private INodeFacade GetNodeFacade(string key, Func<string, global::LogicModule.ObjectModel.TypeSystem.IPortType> getPortType) {
            INodeFacade facade;
            // A missing runtime node leaves facade null and caches nothing, so a later call for
            // the same key looks it up again.
            if (!nodeFacades.TryGetValue(key, out facade)) {
                INodeRuntime nodeRuntime = Runtime.GetNodeRuntime(key);
                if (nodeRuntime != null) {
                    // Each new facade gets a fresh Guid, which is then passed to the facade.
                    var id = Guid.NewGuid();
                    facade = new NodeFacade(nodeRuntime, getPortType, editorService, id, eventAggregator);
                    nodeFacades.Add(key, facade);
                }
            }
            return facade;
        }
    }
}
