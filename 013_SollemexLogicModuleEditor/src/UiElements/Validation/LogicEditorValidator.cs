/*
 * Checks the logic pages of the current project and records each problem as a validation message
 * in the inherited message list. Each message is tagged with the page name and id and carries
 * navigation requests that open the page, node or connection at fault. ValidateInternal sends
 * every device-bound page of the project's logic application through ValidatePage. ValidatePage
 * clears that page's earlier messages, builds its graphs, then runs ValidateNodes and
 * ValidateConnections. Both of those look up converter nodes by previous node and port name, and
 * TraverseConverters follows that lookup so a converter chain is judged by the port it ends at.
 * Error counts return up the call chain, and the project run stops at the first page that reports
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Localization;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;
using LogicModel = Sollemex.LogicModule.Editor.Models.LogicModel;
using log4net;
using LogicResources = Sollemex.LogicModule.Editor.Properties.Resources;
using PortType = LogicModule.Engine.Core.PortType;
using LogicGraph = LogicModule.Engine.Core.LogicPageModel.LogicGraph;
using LogicPageModel = Sollemex.LogicModule.Editor.Models.LogicPageModel;

namespace Sollemex.LogicModule.Editor.UiElements.Validation
{
    /// <summary>
    /// Messages, Add and Remove are inherited members holding the shared message list; the methods
    /// here change that list as a side effect and return only error counts.
    /// </summary>
    public class LogicEditorValidator : ValidatorBase, ILogicEditorValidator
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IGraphController graphController;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Used only when a node's own runtime validation throws, so the exception is logged
        /// alongside the user-facing message.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LogicEditorValidator));

        /// <summary>
        /// Only the collaborators are stored; each validation run creates its own repository and
        /// disposes it when the run ends.
        /// </summary>
        public LogicEditorValidator(ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator, IRepositoryFactory repositoryFactory, IGraphController graphController, Lazy<IValidationService> validationService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
            this.repositoryFactory = repositoryFactory;
            this.graphController = graphController;
        }

        /// <summary>
        /// Revalidates one page and returns its graphs plus an error count. A null graph list stops
        /// the check after one warning. An InvalidOperationException from graph creation is
        /// reported as a cycle and counted, but node and connection checks still run.
        /// </summary>
        public ValidatePageResult ValidatePage(LogicPageModel page)
        {
            // The using block disposes the repository on every exit path, including the early
            // return and any exception thrown by the checks below.
            using (var repository = repositoryFactory.CreateRepository())
            {
                if (page == null)
                {
                    throw new NullReferenceException("page");
                }

                var result = new ValidatePageResult(null);
                var source = GetSourceStringFromLogicPage(page);
                // Materialised first, so the removal loop iterates a snapshot rather than the list
                // it removes from; this keeps repeated validation of a page from piling up
                // duplicates.
                var oldMessages = Messages.Where(m => m.SourceId == page.Id.Id).ToList();

                foreach (var m in oldMessages)
                {
                    Remove(m);
                }

                try
                {
                    IList<LogicGraph> graphs = graphController.CreatePageGraphs(repository, new List<LogicPageModel> { page });
                    // A null result is treated as outdated nodes; the message leads to the opened
                    // project and then to the logic editor with a "page" query entry for this
                    // page.
                    if (graphs == null)
                    {
                        var navigationRequests = new List<INavigationRequest>();
                        var projectId = currentProjectProvider.GetCurrentProjectId();
                        navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId, null, false, null));
                        navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("LogicEditorContainer", "MiddleRegion", projectId, AddQueryParameter(page), false, "ProjectCheck"));
                        var message = new ValidationMessage(source, page.Id.Id, ErrorLevel.Warning, SafeString.Format(LogicResources.ValidationUpdateLogicNodes, page.Name), navigationRequests);

                        Add(message);

                        // Returns before node and connection checks, so the result has null graphs
                        // and an ErrorCount of 0 even though a warning was added.
                        return result;
                    }

                    result = new ValidatePageResult(graphs);
                }
                catch (InvalidOperationException)
                {
                    // The result still holds the null graphs it was created with, so callers get a
                    // non-zero count but no graphs.
                    var message = new ValidationMessage(source, page.Id.Id, ErrorLevel.Warning, Resources.ValidationGraphCycle, CreateNavigationRequest(page));
                    result.ErrorCount += 1;
                    Add(message);
                }

                // Range mismatches found inside ValidateConnections add messages but are not part
                // of the count it returns.
                result.ErrorCount += ValidateNodes(repository, page);
                result.ErrorCount += ValidateConnections(repository, page);

                return result;
            }
        }

        /// <summary>
        /// Performs the same clearing step as ValidatePage, for callers that drop a page's messages
        /// without revalidating it.
        /// </summary>
        public void DeleteMessages(LogicPageModel page)
        {
            var oldMessages = Messages.Where(m => m.SourceId == page.Id.Id).ToList();

            foreach (var m in oldMessages)
            {
                Remove(m);
            }
        }

        /// <summary>
        /// Looks up the first application of type Logic in the current project's Applications
        /// collection, then that application's first logic model. First throws
        /// InvalidOperationException if either is missing.
        /// </summary>
        protected override void ValidateInternal()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                var uri = IdObject.GetChildCollectionUri(currentProjectProvider.GetCurrentProjectId().UriString, QualifiedName.Applications);
                var application = repository.GetCollection<IApplicationModel>(uri).First(x => x.Type == ApplicationType.Logic);
                var logicModel = repository.GetChildren<LogicModel>(application, QualifiedName.Logic).First();
                // Pages whose DeviceId is the string form of Guid.Empty are skipped.
                foreach (var logicPageModel in repository.GetChildren<LogicPageModel>(logicModel, QualifiedName.LogicPages).Where(logicPageModel => logicPageModel.DeviceId != Guid.Empty.ToString()))
                {
                    if (ValidatePage(logicPageModel).ErrorCount > 0)
                    {
                        // Stops at the first page whose ErrorCount is above zero; later pages are
                        // neither validated nor cleared in this run.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// When the output side has a minimal type, only that type must fit the input's effective
        /// type. Otherwise either direction may fit: the input's minimal type assignable to the
        /// output's effective type, or the reverse.
        /// </summary>
        private static bool CheckConnectionTypes(IPortModel input, IPortModel output)
        {
            var inputPortType = input.MinimalPortType;
            if (output.MinimalPortType != null)
            {
                return output.MinimalPortType.IsAssignableTo(input.EffectivePortType);
            }

            return inputPortType.IsAssignableTo(output.EffectivePortType) || output.EffectivePortType.IsAssignableTo(inputPortType);
        }

        /// <summary>
        /// ConnectionModel is tested before INodeModel, so a model matching both gets a
        /// "connection" key. A null model matches no branch and yields an empty dictionary.
        /// </summary>
        private static IDictionary<string, string> AddQueryParameter(IServiceObject model)
        {
            var queryParameter = new Dictionary<string, string>();
            if (model is ConnectionModel)
            {
                queryParameter.Add("connection", model.Id.Id);
            }
            else if (model is INodeModel)
            {
                queryParameter.Add("node", model.Id.Id);
            }
            else if (model is LogicPageModel)
            {
                queryParameter.Add("page", model.Id.Id);
            }

            return queryParameter;
        }

        /// <summary>
        /// The page name serves as the human-readable source of every message, while the page id is
        /// passed separately as the SourceId used for later removal.
        /// </summary>
        private static string GetSourceStringFromLogicPage(LogicPageModel page)
        {
            return page.Name;
        }

        // Problem: Multiple Converters can be connected to one Port, but it is not allowed to concatenate them.
        // Solution: We need to find the converter port, which has a connection to the node, based on the path.
        // Traverse the Graph through the converters from the given port and return the port it eventually ends at
        // E.g. node --[1]Port1--> Converter1 --[1]Port2--> Converter2 --[1]Port3--> node
        // In this scene we check whether Port1 is connected with Port3 if so we return Port3 as the resulting port
        private static IPortModel TraverseConverters(INodeModel fromNode, IPortModel fromPort, Dictionary<Tuple<string, string>, INodeModel> converters, Action<string> addMessage)
        {
            // converterNode and converterPort advance along the chain, while resultValue holds the
            // last port reached and becomes null on any failure.
            var converterNode = fromNode;
            var converterPort = fromPort;
            var resultValue = converterPort;
            var oldConverter = converterNode;

            // Each step looks for a converter keyed by the current node's id and port name. When
            // none is found, TryGetValue sets converterNode to null and the loop ends, returning
            // the last port reached. With no converter attached, fromPort itself is returned.
            while (converters.TryGetValue(new Tuple<string, string>(converterNode.Id.Id, converterPort.Name), out converterNode))
            {
                // A converter is expected to expose its incoming side as its first input; without
                // one the chain cannot continue, so a message is reported and null returned.
                var input = converterNode.NodeRuntime.Inputs.FirstOrDefault();
                if (input == null)
                {
                    var msg = string.Format(CultureInfo.CurrentUICulture, LogicResources.LogicEditorValidator_ValidateConnections_ConverterInputNotFound, converterNode.Name, fromPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), fromNode.Name);
                    addMessage(msg);
                    resultValue = null;
                    break;
                }

                // The converter's input must be type-compatible with the port feeding it, checked
                // with the same rule used for ordinary connections.
                if (!CheckConnectionTypes(input, converterPort))
                {
                    var error = string.Format(CultureInfo.CurrentUICulture, Resources.LogicEditorValidator_ValidateConnections_ConverterCombinationNotValid, oldConverter.Name, fromPort.Name, fromNode.Name, converterNode.Name);
                    addMessage(error);
                    resultValue = null;
                    break;
                }

                // The converter's first output becomes the port for the next lookup, so a second
                // converter keyed on this converter's id and output name extends the chain.
                converterPort = converterNode.NodeRuntime.Outputs.FirstOrDefault();
                if (converterPort == null)
                {
                    var msg = string.Format(CultureInfo.CurrentUICulture, LogicResources.LogicEditorValidator_ValidateConnections_ConverterOutputNotFound, converterNode.Name, fromPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), fromNode.Name);
                    addMessage(msg);
                    resultValue = null;
                    break;
                }

                resultValue = converterPort;
            }

            return resultValue;
        }

        /// <summary>
        /// Builds three requests in order: open the project, open the logic editor, then show the
        /// page sidebar for the page. A query entry names the offending model, and a null model
        /// gives an empty query.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequest(LogicPageModel page, IServiceObject model = null)
        {
            var messageNavigationTarget = new List<INavigationRequest>();

            var projectId = currentProjectProvider.GetCurrentProjectId();
            messageNavigationTarget.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId, null, false, null));
            messageNavigationTarget.Add(navigationRequestCreator.CreateNavigationRequest("LogicEditorContainer", "MiddleRegion", projectId, null, false, null));
            messageNavigationTarget.Add(navigationRequestCreator.CreateNavigationRequest("LogicPageSidebarView", "MiddleRegion", page.Id, AddQueryParameter(model), false, "ProjectCheck"));

            return messageNavigationTarget;
        }

        /// <summary>
        /// Checks every stored connection of the page in a fixed order. It checks the source node,
        /// source port, converter traversal, target node, target port, type compatibility and
        /// finally value ranges. The first failure adds one warning and skips the remaining checks
        /// for that connection.
        /// </summary>
        private int ValidateConnections(IRepository repository, LogicPageModel page)
        {
            var errorCount = 0;
            var source = GetSourceStringFromLogicPage(page);
            var sourceId = page.Id.Id;

            var connections = repository.GetChildren<ConnectionModel>(page, QualifiedName.LogicConnections).ToList();

            var nodes = repository.GetChildren<INodeModel>(page, QualifiedName.LogicNodes).ToList();
            // ToDictionary throws ArgumentException if two nodes on the page share an id, and the
            // same applies below to two converters with the same previous node and port name.
            var nodesById = nodes.ToDictionary(x => x.Id.Id, x => x);

            var converterNodes = nodes.Where(x => x.IsConverter);
            var convertersByPreviousNode = converterNodes
                .ToDictionary(x => new Tuple<string, string>(x.PreviousNode, x.PortName), x => x);

            foreach (var connection in connections)
            {
                if (!nodesById.TryGetValue(connection.From, out var fromNode))
                {
                    var fromErrorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionValidationFrom, connection.From);
                    Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, fromErrorMessage, CreateNavigationRequest(page)));
                    errorCount++;
                    continue;
                }

                var fromNavigationTarget = CreateNavigationRequest(page, fromNode);
                // Port names are looked up among inputs first and then outputs, so a connection
                // end may name either kind of port.
                var fromPort = fromNode.NodeRuntime.Inputs.FirstOrDefault(p => p.Name == connection.FromName)
                               ?? fromNode.NodeRuntime.Outputs.FirstOrDefault(p => p.Name == connection.FromName);
                if (fromPort == null || !fromPort.IsVisible)
                {
                    var fromPortErrorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionValidationFromPort, connection.FromName, fromNode.Name);
                    Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, fromPortErrorMessage, fromNavigationTarget.ToArray()));
                    errorCount++;
                    continue;
                }

                // if converter connection: search for the port, which has a connection to the node. Since you can not concatenate converters
                var convertedFromPort = TraverseConverters(fromNode, fromPort, convertersByPreviousNode, (msg) => { });
                // The traversal above used a callback that discards messages, so a failed chain is
                // skipped here without a message or count. The same traversal runs with reporting
                // in ValidatePortsInternal for a node's visible outputs.
                if (convertedFromPort == null)
                {
                    // the convertion can not be traversed
                    continue;
                }

                if (!nodesById.TryGetValue(connection.To, out var toNode))
                {
                    var toErrorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionValidationTo, connection.To);
                    Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, toErrorMessage, CreateNavigationRequest(page)));
                    errorCount++;
                    continue;
                }

                var toPort = toNode.NodeRuntime.Inputs.FirstOrDefault(p => p.Name == connection.ToName)
                             ?? toNode.NodeRuntime.Outputs.FirstOrDefault(p => p.Name == connection.ToName);

                if (toPort == null || !toPort.IsVisible)
                {
                    var toPortErrorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionValidationToPort, connection.ToName, toNode.Name);
                    Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, toPortErrorMessage, CreateNavigationRequest(page, toNode)));
                    errorCount++;
                    continue;
                }

                // Compatibility is checked against the port the converter chain ends at, not the
                // port the connection names.
                if (!CheckConnectionTypes(toPort, convertedFromPort))
                {
                    // When the converted port is an output, the source port and node are named
                    // first; otherwise the target pair comes first. Either way the output side
                    // leads in the message.
                    var typeErrorMessage = convertedFromPort.InputOrOutput == PortType.Output
                        ? string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionValidationTypeMismatch, fromPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), fromNode.Name, toPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), toNode.Name)
                        : string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionValidationTypeMismatch, toPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), toNode.Name, fromPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), fromNode.Name);
                    Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, typeErrorMessage, CreateNavigationRequest(page, connection)));
                    errorCount++;
                    continue;
                }

                // Receives the converted port for the range values and the original source port
                // and node for the message text.
                ValidateRangeForConnection(page, convertedFromPort, toPort, fromPort, fromNode, toNode, connection, source, sourceId);
            }

            return errorCount;
        }

        /// <summary>
        /// Requires MinValue and MaxValue metadata on both ports. If any of the four is missing or
        /// cannot be converted to double, the check is silently skipped.
        /// </summary>
        private void ValidateRangeForConnection(LogicPageModel page, IPortModel fromPort, IPortModel toPort, IPortModel originalFromPort, INodeModel originalFromNode, INodeModel toNode, ConnectionModel connection, string source, string sourceId)
        {
            if (!fromPort.Metadata.TryGetValue("MinValue", out var fromMinObj))
                return;
            if (!toPort.Metadata.TryGetValue("MinValue", out var toMinObj))
                return;
            if (!fromPort.Metadata.TryGetValue("MaxValue", out var fromMaxObj))
                return;
            if (!toPort.Metadata.TryGetValue("MaxValue", out var toMaxObj))
                return;

            double fromMin;
            double fromMax;
            double toMin;
            double toMax;
            try
            {
                fromMin = Convert.ToDouble(fromMinObj, CultureInfo.CurrentCulture);
                fromMax = Convert.ToDouble(fromMaxObj, CultureInfo.CurrentCulture);

                toMax = Convert.ToDouble(toMaxObj, CultureInfo.CurrentCulture);
                toMin = Convert.ToDouble(toMinObj, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return;
            }
            catch (InvalidCastException)
            {
                return;
            }
            catch (OverflowException)
            {
                return;
            }

            // Two ranges pass when they overlap. For a source of 0..100 and a target of 50..200,
            // 200 >= 0 and 50 <= 100, so the connection passes. For a source of 0..10 and a target
            // of 20..30, 20 <= 10 fails, so an error is added.
            if (toMax.CompareTo(fromMin) >= 0 && toMin.CompareTo(fromMax) <= 0)
            {
                return;
            }

            var rangeErrorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.ConnectionRangeValidation,
                originalFromPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), originalFromNode.Name, toPort.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), toNode.Name);
            // This is the only message in the class added at Error level; all others are warnings.
            Add(new ValidationMessage(source, sourceId, ErrorLevel.Error, rangeErrorMessage, CreateNavigationRequest(page, connection)));
        }

        /// <summary>
        /// For each node, port checks run first. Runtime validation runs only when the ports are
        /// clean, and each failed or throwing runtime validation adds one to the count.
        /// </summary>
        private int ValidateNodes(IRepository repository, LogicPageModel page)
        {
            var errorCount = 0;
            var source = GetSourceStringFromLogicPage(page);
            var sourceId = page.Id.Id;
            var nodes = repository.GetChildCollection<INodeModel>(page, QualifiedName.LogicNodes);
            // The converter lookup is the one TraverseConverters follows. Duplicate previous-node
            // and port-name pairs make ToDictionary throw, which is outside the try around graph
            // creation.
            var converters = nodes.Where(x => x.IsConverter)
                .ToDictionary(x => new Tuple<string, string>(x.PreviousNode, x.PortName), x => x);
            foreach (var node in nodes)
            {
                var validationMessage = ValidatePortsInternal(node, page, Add, converters);
                errorCount += validationMessage;

                // A node whose ports already failed is not passed to its runtime validation, so it
                // gets port messages only.
                if (validationMessage != 0)
                {
                    continue;
                }

                try
                {
                    var result = node.NodeRuntime.Validate(CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                    if (result.HasError)
                    {
                        errorCount++;
                        var message = string.Format(CultureInfo.CurrentUICulture, Resources.NodeValidationFailed, node.Name, result.Message);
                        Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, message, CreateNavigationRequest(page, node)));
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from a node's Validate is counted, logged with the exception,
                    // and reported with the node's name and full type name, and validation moves
                    // on to the next node.
                    errorCount++;
                    var errorMessage = string.Format(CultureInfo.CurrentUICulture, Resources.ValidationErrorNodeValidationFailed, node.Name, node.FullTypeName);
                    Log.Error(errorMessage, ex);
                    Add(new ValidationMessage(source, sourceId, ErrorLevel.Warning, errorMessage, CreateNavigationRequest(page, node)));
                }
            }

            return errorCount;
        }

        /// <summary>
        /// Returns how many port problems the node has and reports each through addMessageAction; a
        /// null action is replaced by one that discards messages.
        /// </summary>
        private int ValidatePortsInternal(INodeModel node, LogicPageModel page, Action<ValidationMessage> addMessageAction, Dictionary<Tuple<string, string>, INodeModel> converters)
        {
            if (addMessageAction == null)
            {
                addMessageAction = _ => { };
            }

            var validationMessages = 0;
            // Converter nodes get no port checks of their own; their ports are checked when the
            // node feeding them is traversed below.
            if (node.IsConverter)
            {
                return validationMessages;
            }

            var source = GetSourceStringFromLogicPage(page);
            var sourceId = page.Id.Id;
            var nodeRuntime = node.NodeRuntime;
            // Only unconnected entries of Inputs are examined. Those flagged IsInput report "not
            // connected", others report only when their Value is null, and the rest are skipped
            // without counting.
            var msgs = nodeRuntime.Inputs.Where(x => !x.IsConnected).ToArray();
            var outputPorts = nodeRuntime.Outputs.Where(x => x.IsVisible).ToArray();

            var navigationTarget = CreateNavigationRequest(page, node);

            foreach (var msg in msgs)
            {
                var message = string.Empty;
                if (msg.IsInput)
                {
                    message = Resources.ValidationErrorPortNotConnected;
                }
                else if (msg.Value == null)
                {
                    message = Resources.ValidationErrorPortNull;
                }

                if (string.IsNullOrEmpty(message))
                {
                    continue;
                }

                validationMessages++;
                var errorMessage = string.Format(CultureInfo.CurrentUICulture, message, msg.GetLocalizedName(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName), node.Name);
                addMessageAction(new ValidationMessage(source, sourceId, ErrorLevel.Warning, errorMessage, navigationTarget));
            }

            foreach (var outputPort in outputPorts)
            {
                // Each visible output whose converter chain fails counts once. The traversal adds
                // its own message through the callback, tagged with this page and navigating to
                // this node.
                if (TraverseConverters(node, outputPort, converters, (string errorMsg) => addMessageAction(new ValidationMessage(source, sourceId, ErrorLevel.Warning, errorMsg, navigationTarget))) == null)
                {
                    validationMessages++;
                }
            }

            return validationMessages;
        }
    }
}
