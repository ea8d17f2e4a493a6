/*
 * Presents one node runtime to the editor as observable input and output port models and keeps
 * both sides in step. Refresh rebuilds the port lists from the runtime and attaches same-type
 * groups from the editor service; it runs at construction, after each configuration, and after an
 * input value is set. When the runtime is a remoting proxy in another AppDomain, values are copied
 * explicitly: values set in the editor reach the runtime through OnValueSetByEditor, and runtime
 * changes arrive through EventProxy into OnValueSetByNode. Closing the project disposes the
 * facade.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Remoting;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using Prism.Events;

namespace Sollemex.LogicModule.Editor.Engine
{
    public class NodeFacade : INodeFacade
    {
        private static readonly PortOrderComparer PortComparer = new PortOrderComparer();

        private EventProxy proxy;
        private readonly INodeRuntime runtime;
        private readonly Func<string, IPortType> getPortType;
        private readonly IEditorForNodeService editorService;
        private readonly Guid key;
        private readonly bool otherAppDomain;

        private ObservableCollection<IPortModel> inputs;
        private ObservableCollection<IPortModel> outputs;
        private SubscriptionToken  closeToken;

        public NodeFacade(INodeRuntime runtime, Func<string, IPortType> getPortType, IEditorForNodeService editorService, Guid key, IEventAggregator eventAggregator)
        {
            if (runtime == null)
                throw new System.ArgumentNullException("runtime");
            // This is true when the runtime lives in another AppDomain, and only then does the
            // facade itself copy values between the port models and the runtime.
            otherAppDomain = RemotingServices.IsTransparentProxy(runtime);
            this.runtime = runtime;
            this.getPortType = getPortType;
            this.editorService = editorService;
            this.key = key;


            // The proxy is subscribed to the runtime event instead of the facade because, as a
            // MarshalByRefObject, it can be called back from the runtime's domain.
            proxy = new EventProxy(this);
            // This runs before subscribing, so the port lists exist before OnValueSetByNode can
            // look up ports.
            Refresh();

            this.runtime.ValueChanged += proxy.OnEvent;
           closeToken = eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(ProjectClosed); 
        }

        public ObservableCollection<IPortModel> Inputs { get { return inputs; } }

        public ObservableCollection<IPortModel> Outputs { get { return outputs; } }

        public string NodeFullName => runtime.NodeFullName;

        public void ApplyConfiguration(IDictionary<string, object> configuration)
        {
            try
            {
                runtime.ApplyConfiguration(configuration);
            }
            finally
            {
                // Refreshing in finally keeps the port lists matched to whatever the runtime
                // holds, even when applying the configuration throws.
                Refresh();
            }
        }

        public ValidationResult Validate(string language)
        {
            return runtime.Validate(language);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string[] Localize(string language, string[] names)
        {
            return runtime.Localize(language, names);
        }

        private sealed class EventProxy : MarshalByRefObjectDisposableBase
        {
            private NodeFacade facade;

            internal EventProxy(NodeFacade facade)
            {
                this.facade = facade;
            }

            public void OnEvent(object sender, ValueChangedEventArgs valueChangedEventArgs)
            {
                facade.OnValueSetByNode(valueChangedEventArgs);
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    facade = null;
                }
            }
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (proxy != null)
            {
                runtime.ValueChanged -= proxy.OnEvent;
                proxy.Dispose();
                proxy = null;
            }

            closeToken.Dispose();
        }

        private string Localize(string language, string name)
        {
            // Any localization failure falls back to the untranslated name.
            try
            {
              return runtime.Localize(language, name);
            }
            catch (Exception )
            {
              
                return name;
            }
        }

        private void SyncPortList(ref ObservableCollection<IPortModel> currentPorts, IList<Tuple<global::LogicModule.Engine.Core.Port, IValueObject>> newPorts)
        {
            if (currentPorts == null)
            {
                currentPorts =
                    new ObservableCollection<IPortModel>(
                        newPorts.Select(tuple => new PortModel(tuple.Item1, tuple.Item2, Localize, getPortType))
                            .OrderBy(p => p.DisplayOrder, PortComparer));
                // bind events
                foreach (var portModel in currentPorts)
                {
                    ConnectValueSet(portModel);
                }
            }
            else
            {
                // The index tracks each port's position in the new sorted order, so a missing
                // model is inserted where it belongs; existing models are updated in place and are
                // not moved.
                var index = 0;
                foreach (var tuple in newPorts.OrderBy(p => p.Item1.DisplayOrder, PortComparer))
                {
                    var port = tuple.Item1;
                    var model = currentPorts.FirstOrDefault(m => m.Name == port.Name);
                    if (model == null)
                    {
                        var newModel = new PortModel(port, tuple.Item2, Localize, getPortType);
                        ConnectValueSet(newModel);
                        currentPorts.Insert(index, newModel);
                    }
                    else
                    {
                        model.UpdateMetadata(port, tuple.Item2);
                    }
                    index++;
                }
                // Models whose name no longer appears among the runtime's ports are dropped;
                // ToList copies the matches first, so the removals do not disturb the enumeration.
                foreach (var portModel in currentPorts.Where(portModel => newPorts.All(tuple => tuple.Item1.Name != portModel.Name)).ToList())
                {
                    currentPorts.Remove(portModel);
                }
            }
        }

        private void ConnectValueSet(IPortModel port)
        {
            // Because && binds tighter than ||, this matches Input ports and Both ports whose
            // model is not IsInput.
            if (port.InputOrOutput == PortType.Input ||
                port.InputOrOutput == PortType.Both && !port.IsInput)
            {
                port.ValueSet += (sender, args) =>
                {
                    if (otherAppDomain)
                    {
                        OnValueSetByEditor(sender, args);
                    }
                    // The lists are resynced after every value set on these ports, whether or not
                    // the runtime is in another domain.
                    Refresh();
                };
            }
            else if (otherAppDomain)
            {
                // Other ports get no refresh, but in another domain their values are still pushed
                // to the runtime.
                port.ValueSet += OnValueSetByEditor;
            }
        }

        private void Refresh()
        {
            var ports = runtime.GetPorts(port => true);
            // Input and Both ports go to Inputs, and only Output ports go to Outputs.
            SyncPortList(ref inputs, ports.Where(port => port.Item1.InputOrOutput != PortType.Output).ToArray());
            SyncPortList(ref outputs, ports.Where(port => port.Item1.InputOrOutput == PortType.Output).ToArray());

            var sameTypes = editorService.GetSameTypeInformation(key);
            // Groups are rebuilt from scratch on each refresh. Every model in a group gets the
            // same list instance, which includes the model itself, and names are looked up in
            // inputs first, then in outputs.
            inputs.ForEach(p => p.SameTypePorts.Clear());
            outputs.ForEach(p => p.SameTypePorts.Clear());
            foreach (var samePorts in sameTypes)
            {
                var samePortModels = samePorts
                    .Select(name => inputs.FirstOrDefault(p => p.Name == name) ?? outputs.First(p => p.Name == name)).ToList();
                foreach (var portModel in samePortModels)
                {
                    portModel.SameTypePorts = samePortModels;
                }
            }
        }

        void OnValueSetByEditor(object sender, EventArgs eventArgs)
        {
            // The sender is the port model whose ValueSet fired, so the cast expects only
            // PortModel instances to raise it.
            var model = (PortModel)sender;

            try
            {
                runtime.SetValue(model.Name, model.Value);
            }
            catch (AppDomainUnloadedException)
            {
            }
        }

        void OnValueSetByNode(ValueChangedEventArgs valueChangedEventArgs)
        {
            // Ports are matched by name, inputs first, and an unknown name throws back to whatever
            // raised the runtime's event.
            var portModel = Inputs.FirstOrDefault(port => port.Name == valueChangedEventArgs.Name) ??
                            Outputs.FirstOrDefault(port => port.Name == valueChangedEventArgs.Name);
            if (portModel == null)
            {
                var msg =
                    string.Format(CultureInfo.InvariantCulture, "Unbekannter Port {0}", valueChangedEventArgs.Name);
#pragma warning disable S3928 
                throw new ArgumentOutOfRangeException("valueChangedEventArgs", valueChangedEventArgs.Name, msg);
#pragma warning restore S3928
            }

            // Only cross-domain facades copy the new value into the model; otherwise this handler
            // only checks that the port exists.
            if (otherAppDomain)
            {
                portModel.UpdateValueFromProxy(valueChangedEventArgs.NewValue);
            }
        }

        /// <summary>
        /// Dispose unsubscribes before disposing the proxy so the runtime no longer calls a proxy
        /// with no facade.
        /// </summary>
        private void ProjectClosed(SelsatiaEventArgs obj)
        {
            Dispose();
        }

        /// <summary>
        /// Positive display orders sort ascending and come first, and any order of zero or below
        /// goes after every positive one; for example, OrderBy turns 2, 0, 1 into 1, 2, 0.
        /// </summary>
        private sealed class PortOrderComparer : IComparer<int>
        {
            public int Compare(int x, int y)
            {
                if (x == y)
                {
                    return 0;
                }

                if (y <= 0)
                {
                    return -1;
                }

                if (x <= 0)
                {
                    return 1;
                }

                return x.CompareTo(y);
            }
        }
    }
}
