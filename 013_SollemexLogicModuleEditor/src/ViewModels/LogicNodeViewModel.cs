namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows.Data;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.Models;
    using Mindscape.WpfDiagramming;
    using Mindscape.WpfDiagramming.Foundation;
    using Prism.Commands;

    /// <summary>
    /// View model of one node on the logic page's diagram: its ports (one connection point each), its library
    /// entry, its licence state and its selection and simulation state.
    /// </summary>
    public class LogicNodeViewModel : ViewModelBase, ILogicNodeViewModel
    {
        private static readonly LicensingStatusType[] LicensedStates = { LicensingStatusType.Valid, LicensingStatusType.SoonExpired, LicensingStatusType.Unlimited, LicensingStatusType.Trial };

        private readonly ObservableCollection<LogicPortViewModel> inputs = new ObservableCollection<LogicPortViewModel>();
        private readonly ObservableCollection<LogicPortViewModel> outputs = new ObservableCollection<LogicPortViewModel>();
        private readonly List<LogicConnectionPointViewModel> connectionPoints = new List<LogicConnectionPointViewModel>();
        private readonly ILogicNodeLicenseStatusService licenseStatusService;
        private ICollectionView nodeInputs;
        private ICollectionView nodeOutputs;
        private ICollectionView propertyInputs;
        private ICollectionView propertyOutputs;
        private ILogicDiagramViewModel diagram;
        private string licenseHint;
        private string medalIconSelsatiaColorName;
        private bool isLicensed = true;
        private bool isDirty;
        private bool isExecutedNext;
        private bool isNameFocused;
        private bool isSelected;
        private bool isUpdateAvailable;
        private string availableUpdateVersion;
        private INodeFacade simulationNodeFacade;
        private ElementState state;

        public LogicNodeViewModel(
            NodeMetadataModel nodeMetadataModel,
            ILogicApplicationEntryPoint logicApplicationEntryPoint,
            INodeModel model,
            ILogicDiagramViewModel diagram,
            INodeFacade simulationNodeFacade,
            Func<INodeModel, INodeMetadataModel, ILogicNodeLicenseStatusService> createNodeLicenseStatusService)
        {
            this.LogicApplicationEntryPoint = logicApplicationEntryPoint ?? throw new ArgumentNullException(nameof(logicApplicationEntryPoint));
            this.Model = model ?? throw new ArgumentNullException(nameof(model));
            this.diagram = diagram;
            this.simulationNodeFacade = simulationNodeFacade;
            this.NodeMetadata = new NodeMetadataViewModel(nodeMetadataModel);
            this.RenameCommand = new DelegateCommand(() => this.IsNameFocused = true);
            this.TitleParameterTogglePopupCommand = new DelegateCommand(this.ToggleTitleParameterPopup, () => this.TitleParameter != null);

            if (model.NodeRuntime != null)
            {
                this.AddPorts(model.NodeRuntime.Inputs, this.inputs, Edge.Left, ConnectionPointDirection.Left);
                this.AddPorts(model.NodeRuntime.Outputs, this.outputs, Edge.Right, ConnectionPointDirection.Right);
            }

            // Free nodes need no licence; the others follow the licence status of the device their page runs on.
            if (nodeMetadataModel != null && this.LicenseType != Properties.Resources.LicenseTypeFree && createNodeLicenseStatusService != null)
            {
                this.licenseStatusService = createNodeLicenseStatusService(model, nodeMetadataModel);
                this.licenseStatusService.PropertyChanged += this.OnLicenseStatusChanged;
                this.UpdateLicenseState();
            }
        }

        public ILogicDiagramViewModel Diagram
        {
            get => this.diagram;
            set => this.SetProperty(ref this.diagram, value, () => this.Diagram);
        }

        public object Data => this;

        public IEnumerable<DiagramConnectionPoint> ConnectionPoints => this.connectionPoints;

        IEnumerable<IDiagramConnectionPoint> IDiagramConnectable.ConnectionPoints => this.connectionPoints;

        public string Name
        {
            get => this.Model.Name;
            set
            {
                if (this.Model.Name == value)
                {
                    return;
                }

                this.Model.Name = value;
                this.IsDirty = true;
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        public string HelpChapter => this.NodeMetadata?.HelpChapter;

        public string LicenseHint
        {
            get => this.licenseHint;
            set => this.SetProperty(ref this.licenseHint, value, () => this.LicenseHint);
        }

        public string MedalIconSelsatiaColorName
        {
            get => this.medalIconSelsatiaColorName;
            set => this.SetProperty(ref this.medalIconSelsatiaColorName, value, () => this.MedalIconSelsatiaColorName);
        }

        public bool IsLicensed
        {
            get => this.isLicensed;
            set => this.SetProperty(ref this.isLicensed, value, () => this.IsLicensed);
        }

        public bool IsMedalIconVisible => this.licenseStatusService != null;

        public bool IgnoreUpdates { get; set; }

        public bool IsDirty
        {
            get => this.isDirty;
            set => this.SetProperty(ref this.isDirty, value, () => this.IsDirty);
        }

        public bool IsExecutedNext
        {
            get => this.isExecutedNext;
            set => this.SetProperty(ref this.isExecutedNext, value, () => this.IsExecutedNext);
        }

        public bool IsNameFocused
        {
            get => this.isNameFocused;
            set => this.SetProperty(ref this.isNameFocused, value, () => this.IsNameFocused);
        }

        public bool IsSelected
        {
            get => this.isSelected;
            set => this.SetProperty(ref this.isSelected, value, () => this.IsSelected);
        }

        public bool IsUpdateAvailable
        {
            get => this.isUpdateAvailable;
            set => this.SetProperty(ref this.isUpdateAvailable, value, () => this.IsUpdateAvailable);
        }

        public string AvailableUpdateVersion
        {
            get => this.availableUpdateVersion;
            set => this.SetProperty(ref this.availableUpdateVersion, value, () => this.AvailableUpdateVersion);
        }

        public ILogicApplicationEntryPoint LogicApplicationEntryPoint { get; }

        public INodeModel Model { get; set; }

        /// <summary>Inputs shown on the node: those in input mode that are visible.</summary>
        public ICollectionView NodeInputs => this.nodeInputs ?? (this.nodeInputs = CreateView(this.inputs, port => port.IsInput && port.IsVisible));

        /// <summary>Outputs shown on the node: the visible ones.</summary>
        public ICollectionView NodeOutputs => this.nodeOutputs ?? (this.nodeOutputs = CreateView(this.outputs, port => port.IsVisible));

        public INodeMetadataViewModel NodeMetadata { get; set; }

        public string PortName
        {
            get => this.Model.PortName;
            set => this.Model.PortName = value;
        }

        /// <summary>All inputs, edited in the node's property panel.</summary>
        public ICollectionView PropertyInputs => this.propertyInputs ?? (this.propertyInputs = CreateView(this.inputs, null));

        /// <summary>All outputs, shown in the node's property panel.</summary>
        public ICollectionView PropertyOutputs => this.propertyOutputs ?? (this.propertyOutputs = CreateView(this.outputs, null));

        public DelegateCommand RenameCommand { get; }

        public DelegateCommand TitleParameterTogglePopupCommand { get; }

        public INodeFacade SimulationNodeFacade
        {
            get => this.simulationNodeFacade;
            set => this.SetProperty(ref this.simulationNodeFacade, value, () => this.SimulationNodeFacade);
        }

        public ElementState State
        {
            get => this.state;
            set => this.SetProperty(ref this.state, value, () => this.State);
        }

        public string LicenseType => this.NodeMetadata?.LicenseType;

        private LogicPortViewModel TitleParameter => this.inputs.FirstOrDefault(port => port.Model.IsTitleParameter);

        /// <summary>
        /// Marks the ports of this node that can take a connection from the dragged port; a later cancel clears them.
        /// </summary>
        public void StartDragConnection(LogicPortViewModel startPort, CancellationToken ct)
        {
            foreach (var port in this.inputs.Concat(this.outputs))
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                port.StartDragConnection(startPort);
            }
        }

        public void CancelDragConnection()
        {
            foreach (var port in this.inputs.Concat(this.outputs))
            {
                port.CancelDragConnection();
            }
        }

        public void UpdateSize(LogicPortViewModel port)
        {
            this.UpdateSize();
        }

        /// <summary>
        /// The node's shown ports changed (a converter came or went, a port was shown or hidden): the views are refreshed.
        /// </summary>
        public void UpdateSize()
        {
            this.nodeInputs?.Refresh();
            this.nodeOutputs?.Refresh();
        }

        public void UpdateVisibility(LogicPortViewModel logicPortViewModel)
        {
            this.UpdateSize();
        }

        public override void Dispose()
        {
            if (this.licenseStatusService != null)
            {
                this.licenseStatusService.PropertyChanged -= this.OnLicenseStatusChanged;
                (this.licenseStatusService as IDisposable)?.Dispose();
            }

            foreach (var connectionPoint in this.connectionPoints)
            {
                connectionPoint.Dispose();
            }

            base.Dispose();
        }

        private static ICollectionView CreateView(ObservableCollection<LogicPortViewModel> ports, Func<LogicPortViewModel, bool> filter)
        {
            var view = new ListCollectionView(ports);
            if (filter != null)
            {
                view.Filter = item => filter((LogicPortViewModel)item);
            }

            return view;
        }

        private void AddPorts(IEnumerable<IPortModel> portModels, ObservableCollection<LogicPortViewModel> ports, Edge edge, ConnectionPointDirection direction)
        {
            foreach (var portModel in portModels)
            {
                var port = new LogicPortViewModel(portModel, edge, this);
                ports.Add(port);
                this.connectionPoints.Add(new LogicConnectionPointViewModel(this, edge, direction) { PortViewModel = port });
            }
        }

        private void ToggleTitleParameterPopup()
        {
            var titleParameter = this.TitleParameter;
            if (titleParameter != null)
            {
                titleParameter.IsSimulationPopupOpen = !titleParameter.IsSimulationPopupOpen;
            }
        }

        private void OnLicenseStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateLicenseState();
        }

        /// <summary>
        /// A node that needs a licence counts as licensed only while its device holds a valid, unlimited or trial licence for it.
        /// </summary>
        private void UpdateLicenseState()
        {
            var status = this.licenseStatusService.LicenseInformationResult?.Status ?? LicensingStatusType.Undefined;
            this.IsLicensed = LicensedStates.Contains(status);
            this.LicenseHint = status.ToString();
            this.MedalIconSelsatiaColorName = status == LicensingStatusType.SoonExpired ? "SelsatiaOrange" : this.IsLicensed ? "SelsatiaGreen" : "SelsatiaRed";
        }
    }
}
