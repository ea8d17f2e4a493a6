/*
 * Describes the simulation controls of a diagram: start, pause, stop, step by event or node, and
 * toggle breakpoint commands, plus the next node to execute and the breakpoint list.
 * StartSimulation takes editor page models together with engine logic graphs, and StopSimulation
 * ends the run.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using Sollemex.LogicModule.Editor.Models;
    using Sollemex.LogicModule.Editor.Simulation;
    using Mindscape.WpfDiagramming;

    public interface ILogicSimulationViewModel : INotifyPropertyChanged, IDisposable
    {
        Diagram Diagram { get; set; }

        LogicNodeViewModel NextExecutedNode { get; set; }

        ICommand PauseSimulationCommand { get; }

        ICommand StartSimulationCommand { get; }

        ICommand StepEventCommand { get; }

        ICommand StepNodeCommand { get; }

        ICommand StopSimulationCommand { get; }

        ICommand ToggleBreakpointCommand { get; }

        ObservableCollection<LogicNodeViewModel> Breakpoints { get; }

        void StartSimulation(System.Collections.Generic.IList<LogicPageModel> models, System.Collections.Generic.IList<global::LogicModule.Engine.Core.LogicPageModel.LogicGraph> logicGraphs);

        void StopSimulation();
    }
}
