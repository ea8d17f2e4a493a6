using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Sollemex.LogicModule.Editor.Utility;
using LogicModule.ObjectModel.TypeSystem;
using Mindscape.WpfDiagramming;

namespace Sollemex.LogicModule.Editor.ViewModels
{
	/// <summary>
	///     Helper <see langword="class" /> providing methods for calculation of type inference concerning especially inferred,
	///     generic port types.
	/// </summary>
	public static class TypeInferenceHelper
	{
		/// <summary>
		///     Calculates the type inference for newly created connections that are dropped on empty diagram area depending on the
		///     create port.
		/// </summary>
		/// <param name="sourcePort">Port which dropped a new connection (to empty diagram area).</param>
		/// <param name="targetPort">The newly created virtual port on empty diagram area to which the new connection is attached.</param>
		/// <exception cref="System.ArgumentNullException">
		///     sourcePort
		///     or
		///     targetPort
		/// </exception>
		public static void CalculateTypeInferenceForCreatedConnection(ILogicPortViewModel sourcePort,
			ILogicPortViewModel targetPort)
		{
			if (sourcePort == null)
			{
				throw new ArgumentNullException(nameof(sourcePort));
			}
			if (targetPort == null)
			{
				throw new ArgumentNullException(nameof(targetPort));
			}

			// The least specific input types must be set before effective types are computed,
			// because EvaluateInferredType reads them through connected ports.
			PropagateLeastSpecificInputPortTypeBackwards(targetPort);
			CalculateEffectivePortType(targetPort);
			sourcePort.NotifyAvailableConvertersChanged();
		}

		/// <summary>
		///     Calculates the type inference for a specific logic port and its relevant ports. This is just a convenience wrapper
		///     which can only be used within the diagram.
		///     Method will return immediately if the port cannot be resolved on the diagram.
		/// </summary>
		/// <param name="diagram">The logic diagram.</param>
		/// <param name="nodeId">Id of node that owns the port.</param>
		/// <param name="portName">The name of the port.</param>
		public static void CalculateTypeInference(Mindscape.WpfDiagramming.Foundation.IDiagramModel diagram,
			string nodeId, string portName)
		{
			// Only NodeOutputs are searched, so an input port name, an unknown node or a null
			// diagram returns silently.
			var node = diagram?.Nodes.OfType<ILogicNodeViewModel>().FirstOrDefault(x => x.Model.Id.Id == nodeId);
			var port = node?.NodeOutputs.OfType<LogicPortViewModel>().FirstOrDefault(x => x.Name == portName);

			// port not found
			if (port == null)
			{
				return;
			}

			CalculateTypeInference(port);
		}

		/// <summary>
		///     Calculates the type inference for a diagram connection which is going to be deleted.
		/// </summary>
		/// <remarks>
		///     The difference to the other type inference propagation methods of this class is that this method does not propagate
		///     values before the connection has been removed from the domain instance. This prevents the propagation from targeting
		///     the removed connection.
		/// </remarks>
		/// <param name="diagramConnection">The diagram connection.</param>
		/// <exception cref="System.ArgumentNullException">diagramConnection</exception>
		public static void
			CalculateTypeInferenceForDeletedConnection(ConnectionViewModel diagramConnection)
		{
			if (diagramConnection == null)
			{
				throw new ArgumentNullException(nameof(diagramConnection));
			}

			// The casts throw InvalidCastException if either end is not a
			// LogicConnectionPointViewModel. Both ports are captured now, before the connection is
			// removed, because the deferred work below can no longer reach them through the
			// connection.
			ILogicPortViewModel fromPort = ((LogicConnectionPointViewModel)diagramConnection.FromConnectionPoint).PortViewModel;
			var toPort = ((LogicConnectionPointViewModel)diagramConnection.ToConnectionPoint).PortViewModel;

			// This is deferred at ContextIdle priority so it runs after the connection has left
			// the domain instance. Running it immediately would let the traversal still follow the
			// removed connection and keep the old inferred types.
			Dispatch.Action(() =>
			{
				if (toPort != null)
				{
					CalculateEffectivePortType(toPort);
					toPort.NotifyAvailableConvertersChanged();
				}

				if (fromPort != null)
				{
					// The rest of the work uses RelevantPort, not the port the connection was
					// attached to, so same-type siblings are resolved from that port.
					fromPort = fromPort.RelevantPort;
					foreach (var sameTypeInputPort in fromPort.SameTypePorts().Where(port => port.Edge == Edge.Left))
					{
						CalculateLeastSpecificInputPortType(sameTypeInputPort);
					}

					CalculateEffectivePortType(fromPort);
					fromPort.NotifyAvailableConvertersChanged();
				}
			}, DispatcherPriority.ContextIdle);
		}

		/// <summary>
		///     Calculates the type inference for a specific logic port.
		/// </summary>
		/// <remarks>
		///     This method does the following in order to update the type inference:
		///     <list type="number">
		///         <item>
		///             <description>
		///                 Calculate most restrictive input port type for relevant port.
		///             </description>
		///         </item>
		///         <item>
		///             <description>Update effective port type of relevant port hierarchy.</description>
		///         </item>
		///     </list>
		/// </remarks>
		/// <param name="port">The port to update.</param>
		/// <exception cref="System.ArgumentNullException">port</exception>
		public static void CalculateTypeInference(ILogicPortViewModel port)
		{
			if (port == null)
			{
				throw new ArgumentNullException(nameof(port));
			}

			if (port.Edge == Edge.Left)
			{
				CalculateLeastSpecificInputPortType(port).ForEach(CalculateEffectivePortType);
				CalculateEffectivePortType(port);
			}
			else
			{
				// For an output port, every input in its same-type group is recalculated first,
				// because those inputs constrain the output's effective type.
				port.SameTypePorts().Where(p => p.Edge == Edge.Left).ForEach(inputPort =>
				{
					CalculateLeastSpecificInputPortType(inputPort).ForEach(CalculateEffectivePortType);
				});
				
				CalculateEffectivePortType(port);
			}

			// don't propagate here as we do NOT want to change MostSpecificOutputPortType but only EffectivePortType in this case
		}

		/// <summary>
		///     Calculates the type inference for a given logic node. This can be necassary if the node uses a property binding and
		///     the type
		///     inference needs to be calculated again however no connections are going to be created or deleted. Afterwards
		///     <see cref="ILogicNodeModel.NeedsRecalculationOfTypeInference" /> is reset for the node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <exception cref="System.ArgumentNullException">node</exception>
		public static void RecalculateTypeInferenceForNode(ILogicNodeViewModel node)
		{
			if (node == null)
			{
				throw new ArgumentNullException(nameof(node));
			}

			// run the code for every port
			var relevantInputs = new List<ILogicPortViewModel>();
			var inputs = node.PropertyInputs.OfType<ILogicPortViewModel>().ToArray();
			// Every port is reset before anything is calculated, including those reached over
			// invalid connections. This way stale inferred types from the old binding cannot
			// survive.
			inputs.ForEach(x => ResetEffectivePortTypes(x, true));
			relevantInputs
				.AddRange(inputs.SelectMany(x => CalculateLeastSpecificInputPortType(x, true)));
			var relevantOutputs
				= node.PropertyOutputs.OfType<ILogicPortViewModel>().ToArray();
			relevantOutputs.ForEach(x => ResetEffectivePortTypes(x, true));
			relevantInputs.AddRange(
				relevantOutputs.SelectMany(x => CalculateMostSpecificOutputPortType(x, true)));

			// Distinct keeps a port that was reached in several ways from being recalculated more
			// than once.
			inputs.Concat(relevantOutputs).Concat(relevantInputs)
				.Distinct()
				.ForEach(CalculateTypeInference);

			// The flag is cleared only after all ports were processed. If any exception is thrown,
			// the node stays marked for recalculation.
			node.Model.NeedsRecalculationOfTypeInference = false;
		}

		#region Internal and private methods

		internal static IList<ILogicPortViewModel> ForEachPortInGraph(ILogicPortViewModel root,
			Action<ILogicPortViewModel> action = null, bool withInvalidConnections = false)
		{
			var ports = new Queue<ILogicPortViewModel>();
			ports.Enqueue(root);
			// The root is marked visited before the loop so it is never queued twice. Every port
			// reached is added to resultPorts when queued, and the Except against it keeps closed
			// loops in the graph from cycling forever. Null ports are skipped but still appear in
			// the result.
			var resultPorts = new List<ILogicPortViewModel> { root };

			while (ports.Count > 0)
			{
				var port = ports.Dequeue();
				if (port == null) continue;
				action?.Invoke(port);

				foreach (var relevantPort in port
					.SameTypePorts()
					.Concat(port.GetConnectedPorts(withInvalidConnections))
					.Except(resultPorts))
				{
					ports.Enqueue(relevantPort);
					resultPorts.Add(relevantPort);
				}
			}

			return resultPorts;
		}

		private static void CalculateEffectivePortType(ILogicPortViewModel port)
		{
			// create depth first search structure for closed-loop-safe traversal
			var stack = new Stack<ILogicPortViewModel>(ResetEffectivePortTypes(port).Reverse());

			while (stack.Count > 0)
			{
				var nextPort = stack.Pop();
				if (nextPort == null)
				{
					continue;
				}

				// prepare sets of ports
				var connectedPorts = nextPort.GetConnectedPorts().ToArray();
				var samePorts = nextPort.SameTypePorts().Except(connectedPorts).Except(new[] { nextPort }).ToArray();
				var thisSidePorts = samePorts.Where(x => x.Edge == nextPort.Edge).SelectMany(x => x.GetConnectedPorts(false)).ToArray();

				// evaluate inferred type
				var inferredType = EvaluateInferredType(connectedPorts.Concat(thisSidePorts).ToArray(), nextPort, samePorts, stack);

				// if so, update port
				if (!ReferenceEquals(nextPort.EffectivePortType, inferredType))
				{
					SetEffectivePortType(nextPort, inferredType, connectedPorts, stack, samePorts);
				}
			}
		}

		private static void SetEffectivePortType(ILogicPortViewModel nextPort, IPortType inferredType, IEnumerable<ILogicPortViewModel> connectedPorts, Stack<ILogicPortViewModel> stack, ILogicPortViewModel[] samePorts)
		{
			// exception: output ports should not be set to input types (this could happen if a connected input port is a child of the output port)
			if (nextPort.Edge == Edge.Right)
			{
				// 1. if most specific port type is null, always set new effective port type
				// 2. if EffectivePortType is assignable to inferred type then current EffectivePortType is above or equal to inferred type in
				//    inheritance hierarchy => set inferred type
				// this can happen when multiple inputs created a destructive inferred type which NEEDS to be solved
				// by setting a diamond-shaped inheritance of the output ports
				if (nextPort.MostSpecificOutputPortType == null || nextPort.MostSpecificOutputPortType.IsAssignableTo(inferredType))
				{
					nextPort.EffectivePortType = inferredType;
				}
			}
			else
			{
				nextPort.EffectivePortType = inferredType;
			}
			foreach (var connectedPort in connectedPorts)
			{
				stack.Push(connectedPort);
			}
			foreach (var samePort in samePorts)
			{
				// special case: push OTHER-SIDE ports of sameTypePorts on input end => this avoids output types being assigned to input ports of connected nodes
				if (nextPort.Edge == Edge.Left && samePort.Edge == Edge.Right)
				{
					// The output side of an input port's same-type group takes the input's type
					// directly and is not pushed itself. Only its downstream connections are
					// pushed, so its own output-side evaluation cannot write an output type back
					// onto connected inputs.
					samePort.EffectivePortType = inferredType;

					samePort.GetConnectedPorts(false).ForEach(stack.Push);
				}
				else
				{
					stack.Push(samePort);
				}
			}
		}

		private static IPortType EvaluateInferredType(ILogicPortViewModel[] connectedPorts, ILogicPortViewModel port, ILogicPortViewModel[] samePorts,
			Stack<ILogicPortViewModel> stack)
		{
			var defaultType = port.Model.MinimalPortType ?? port.Model.PortTypeInstance;
			// For a connected input port, output-side same-type ports are left out. This keeps the
			// port's own outputs from feeding back into what its inputs may be. Unconnected inputs
			// and output ports use all same-type ports.
			var initialSamePorts = samePorts.Where(p => port.Edge != Edge.Left || p.Edge == Edge.Left || !port.IsConnected).ToArray();
			var relevantPortTypes
				= connectedPorts.Concat(initialSamePorts).Select(connectedPort => connectedPort.EffectivePortType).Concat(new[] { defaultType }).ToArray();

			IPortType result;

			// for input ports:
			// step 1: find most basic type that is at least as specialized as all other connected input ports
			//         => try to avoid destructive type inferences
			// step 2: if neither the least or the most specialized step found a type, return generic type of given inputs
			if (port.Edge == Edge.Left)
			{
				// Item1 is the candidate type. Item2 tells whether it is at least as specific as
				// every given type.
				var inferredType1 = PortTypeHelper.GetMostSpecializedSharedType(relevantPortTypes);
				result = inferredType1.Item1;
				// if there is a found inferred type which is at least as specific as all other types
				if (inferredType1.Item2)
				{
					// force recalculation of all connected output ports
					samePorts
						.Where(p => p.Edge == Edge.Right)
						.SelectMany(CalculateMostSpecificOutputPortType)
						.ForEach(stack.Push);
				}
				// if no such type was found but there are connected ports => try to find most specific shared type
				else if (connectedPorts.Any())
				{
					var genericInputType
						= PortTypeHelper.GetMostGenericType(connectedPorts.Select(x => x.EffectivePortType).ToArray());
					var inferredType2
						= PortTypeHelper.GetMostSpecializedSharedType(initialSamePorts.Select(x => x.EffectivePortType)
							.Concat(
								new[] { genericInputType, defaultType, }).ToArray());
					result = inferredType2.Item1;
				}
				// in case the 2nd iteration returned a type even more generic than the currently selected one => use it instead
				var mostGenericOutputPortType = PortTypeHelper.GetMostGenericType(connectedPorts.Select(p => p.MostSpecificOutputPortType)
					.Where(x => x != null).ToArray());
				// If the least specific output type among the connected sources is not assignable
				// to the chosen type, it replaces the result. An input therefore never ends up
				// narrower than what a connected output can deliver.
				if (mostGenericOutputPortType != null && !mostGenericOutputPortType.IsAssignableTo(result))
				{
					result = mostGenericOutputPortType;
				}
			}
			// for output ports: very simple -> the given input is the most basic of the given types
			else
			{
				result = PortTypeHelper.GetMostSpecializedType(relevantPortTypes);
			}

			return result;
		}

		private static IEnumerable<ILogicPortViewModel> CalculateLeastSpecificInputPortType(ILogicPortViewModel targetPort)
		{
			return CalculateLeastSpecificInputPortType(targetPort, false);
		}

		private static IEnumerable<ILogicPortViewModel> CalculateLeastSpecificInputPortType(ILogicPortViewModel targetPort, bool forcePropagation)
		{
			var needsPropagation = forcePropagation;
			var allInferredPortTypes
				= targetPort.SameTypePorts().Where(x => x.Edge == Edge.Right).SelectMany(sameTypePort => sameTypePort.GetConnectedPorts(false))
					.Select(port => port.LeastSpecificInputPortType).ToArray();
			var inferredPortType
				= allInferredPortTypes.Any()
					? PortTypeHelper.GetMostSpecializedSharedType(allInferredPortTypes).Item1
					: targetPort.Model.PortTypeInstance;

			// only update and propagate if LeastSpecificInputPortType of this port instance changed
			if (!ReferenceEquals(targetPort.LeastSpecificInputPortType, inferredPortType))
			{
				targetPort.LeastSpecificInputPortType = inferredPortType;
				needsPropagation = true;
			}

			// The returned sequence is lazy, and validity updates and backward propagation only
			// happen when a caller enumerates it. Every caller must enumerate it, for example with
			// ForEach, ToList or AddRange, or those side effects are lost.
			return needsPropagation
				? UpdateConnectionValidities(targetPort).Concat(PropagateLeastSpecificInputPortTypeBackwards(targetPort, forcePropagation))
				: Enumerable.Empty<LogicPortViewModel>();
		}

		private static LogicPortViewModel[] UpdateConnectionValidities(ILogicPortViewModel port)
		{
			// get connection point to find connections
			var connectionPoint = port.Node.ConnectionPoints.OfType<LogicConnectionPointViewModel>().FirstOrDefault(cp => cp.PortViewModel == port);
			if (connectionPoint == null)
			{
				return new LogicPortViewModel[0];
			}

			var allFilteredConnections = from connection in connectionPoint.Connections.OfType<ConnectionViewModel>()
										 where connection.FromConnectionPoint != null &&
											 connection.ToConnectionPoint != null &&
											(connection.ToConnectionPoint.Data == port ||
											 connection.FromConnectionPoint.Data == port)
										 select connection;
			var portsWithValidityChanged = allFilteredConnections.Select(x =>
			{
				var toPort = x.ToConnectionPoint.Data as LogicPortViewModel;
				var fromPort = x.FromConnectionPoint.Data as LogicPortViewModel;
				if (fromPort == null || toPort == null)
				{
					return null;
				}

				x.IsValid = toPort.CheckType(fromPort);
				// A valid connection yields null. An invalid one yields the port at its other end,
				// so that port gets recalculated.
				return x.IsValid ? null : port == fromPort ? toPort : fromPort;
			});

			return portsWithValidityChanged.Where(x => x != null).Distinct().ToArray();
		}

		/// <summary>
		///     Find structural choices for inheritance in the port graph. No values change but the graph is checked for input port
		///     type changes which must be propagated to the target ports in the graph in order to recalculate most restrictive type
		///     for inputs. In some case this method was changed to calculate the connection validities afterwards due to the
		///     changes in the new datatype passing as well.
		/// </summary>
		/// <param name="targetPort">The target port.</param>
		/// <param name="forcePropagation">if set to <see langword="true" /> [force propagation].</param>
		/// <returns>
		///     Returns all ports that were changed by the propagation and the portdata model changed
		/// </returns>
		private static IEnumerable<ILogicPortViewModel> PropagateLeastSpecificInputPortTypeBackwards(ILogicPortViewModel targetPort, bool forcePropagation = false)
		{
			// get all input-ports which are connected with the same type ports as the target port of this call =>
			// only the most specialized input type port must be set to EffectivePortType
			var relevantPorts = targetPort.GetConnectedPorts(true).SelectMany(
				x => x.SameTypePorts().Where(port => port.Edge == Edge.Left)).SelectMany(x => CalculateLeastSpecificInputPortType(x, forcePropagation));

			// ToList forces the lazy chain here, so all backward propagation has finished before
			// this returns.
			return relevantPorts.ToList();
		}

		private static IList<ILogicPortViewModel> PropagateMostSpecificOutputPortTypeForward(ILogicPortViewModel sourcePort)
		{
			// get all output-ports which are connected with the same type ports as the source port of this call
			var allRelevantPorts = sourcePort.GetConnectedPorts(true).SelectMany(targetPort => targetPort.SameTypePorts().Where(port => port.Edge == Edge.Right))
		.SelectMany(CalculateMostSpecificOutputPortType);

			return allRelevantPorts.ToList();
		}

		private static IList<ILogicPortViewModel> ResetEffectivePortTypes(ILogicPortViewModel rootPort, bool withInvalidConnections = false)
		{
			return ForEachPortInGraph(rootPort, port =>
			{
				if (port.Edge == Edge.Left)
				{
					// Input and output ports fall back to the same declared type. Outputs also
					// drop MostSpecificOutputPortType so that it is inferred again from scratch.
					port.EffectivePortType = port.Model.PortTypeInstance;
				}
				else
				{
					port.EffectivePortType = port.Model.PortTypeInstance;
					port.MostSpecificOutputPortType = null;
				}
			}, withInvalidConnections);
		}

		private static IList<ILogicPortViewModel> CalculateMostSpecificOutputPortType(ILogicPortViewModel sourcePort)
		{
			return CalculateMostSpecificOutputPortType(sourcePort, false);
		}

		private static IList<ILogicPortViewModel> CalculateMostSpecificOutputPortType(ILogicPortViewModel sourcePort, bool forcePropagation)
		{
			var result = new List<ILogicPortViewModel>();

			// prepare sets of ports
			var samePorts = sourcePort.SameTypePorts().ToArray();
			var inputSamePorts = samePorts.Where(x => x.Edge == Edge.Left).ToArray();
			var connectedPorts = new List<ILogicPortViewModel>();
			foreach (var connectedPort in inputSamePorts)
			{
				connectedPorts.AddRange(connectedPort.GetConnectedPorts());
			}
			var indirectMostSpecificOutputPortTypes = connectedPorts.Select(x => x.MostSpecificOutputPortType).Where(x => x != null).ToArray();
			var indirectInferredOutputPortTypes = connectedPorts.Select(x => x.EffectivePortType).Where(x => x != null).ToArray();

			// evaluate inferred type
			IPortType inferredType;
			// When downstream outputs already carry a most specific type, those types are combined
			// with the effective types. Otherwise effective types alone are used, and only if they
			// give a strictly specific type.
			if (indirectMostSpecificOutputPortTypes.Any())
			{
				inferredType = PortTypeHelper.GetMostSpecializedSharedType(indirectMostSpecificOutputPortTypes.Concat(indirectInferredOutputPortTypes).ToArray()).Item1;
			}
			else if (indirectInferredOutputPortTypes.Any())
			{
				var inferred = PortTypeHelper.GetMostSpecializedSharedType(indirectInferredOutputPortTypes);
				// only propagate if there is a specific input type => structures are primarily evaluated from backwards to forwards, therefore this check here is
				// only needed for primitive datatypes
				inferredType = inferred.Item2 ? inferred.Item1 : null;
			}
			else
			{
				inferredType = null;
			}

			// update port
			var updatePort = forcePropagation;
			if (!ReferenceEquals(sourcePort.MostSpecificOutputPortType, inferredType))
			{
				updatePort = true;
				sourcePort.MostSpecificOutputPortType = inferredType;
				sourcePort.EffectivePortType = inferredType;
				result.Add(sourcePort);
			}
			if (updatePort)
			{
				foreach (var connection in sourcePort.GetConnectedPorts())
				{
					result.Add(connection);
					// The connected inputs go back to their least specific type so that the
					// following effective type pass can narrow them again.
					connection.EffectivePortType = connection.LeastSpecificInputPortType;
				}
				// Results may contain duplicates, and callers must tolerate repeated ports.
				result.AddRange(samePorts);
				result.AddRange(UpdateConnectionValidities(sourcePort));
				result.AddRange(PropagateMostSpecificOutputPortTypeForward(sourcePort));
			}

			return result;
		}

		#endregion
	}     
}
