/*
 * Picks, from a set of GDS objects, the channel model that commissioning should treat as its
 * target; objects that are not channel models are ignored. CanEvaluate is true once any channel
 * carries both a DualTec channel URN and a style URN. Evaluate returns the first channel that is a
 * DualTec actuator, a group visualization channel, or a featured visualization channel, and null
 * if none is. A group visualization channel is one whose slot create function matches its single
 * associated function. A featured visualization channel is one that is neither a SyriTro sensor
 * nor an actuator and has a single feature-assigned, first-connection function.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning
{
  /// <inheritdoc />
  public class DualTecChannelEvaluator : IMostAppropriateAssociatedObjectEvaluator
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (DualTecChannelEvaluator));
    private readonly IComponentService componentService;
    private readonly IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator;
    private readonly IDualTecInformationService dualTecInformationService;
    private readonly IFunctionService functionService;
    private readonly ISlotConnectionService slotConnectionService;

    /// <inheritdoc />
    public DualTecChannelEvaluator(IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator,
                                   IDualTecInformationService dualTecInformationService,
                                   IFunctionService functionService,
                                   IComponentService componentService,
                                   ISlotConnectionService slotConnectionService)
    {
      this.dualTecInformationParameterInvestigator = dualTecInformationParameterInvestigator;
      this.dualTecInformationService = dualTecInformationService;
      this.functionService = functionService;
      this.componentService = componentService;
      this.slotConnectionService = slotConnectionService;
    }

    /// <inheritdoc />
    public bool CanEvaluate(params IGdsObject[] gdsObjects)
    {
      // Only DualTec-associated channels count here, yet Evaluate can also pick visualization
      // channels that would not make this true. A null array throws from OfType.
      return gdsObjects.OfType<IChannelModel>().Any(IsAssociatedDualTecChannel);
    }

    /// <inheritdoc/>
    public IGdsObject Evaluate(params IGdsObject[] gdsObjects)
    {
      // Input order decides ties: the earliest channel that passes any test wins.
      return gdsObjects.OfType<IChannelModel>().FirstOrDefault(IsTargetChannel);
    }

    #region Helper methods ...

    private bool IsTargetChannel(IChannelModel channel)
    {
      // The tests short-circuit in this order, so an actuator match skips the slot and function
      // lookups.
      return IsSyriTroActuator(channel) || IsGroupVisualizationChannel(channel) || IsFeaturedVisualizationChannel(channel);
    }

    private bool IsSyriTroActuator(IChannelModel channel)
    {
      return IsAssociatedDualTecChannel(channel) && dualTecInformationService.IsActuator(channel);
    }

    private bool IsSyriTroSensor(IChannelModel channel)
    {
      return IsAssociatedDualTecChannel(channel) && dualTecInformationService.IsSensor(channel);
    }

    private bool IsGroupVisualizationChannel(IChannelModel channel)
    {
      // Without a matching slot create function the channel cannot be a group visualization
      // channel.
      var createFunction = FindMatchingCreateFunction(channel);
      if (createFunction != null)
      {
        // Only a single associated function is used; none or several yield null, and the debug
        // message below is reached only in the null case.
        var associatedFunctions = functionService.GetAssociatedFunctions(channel)?.ToArray();
        var vis = associatedFunctions?.Length == 1 ? associatedFunctions[0] : null;
        if (vis != null)
        {
          // The function URN must match, and then either the function id must equal the
          // visualization's channel type id or the two channel type URNs must match. A null id or
          // URN on the create-function side counts as no match.
          if (createFunction.FunctionUrn.Equals(vis.Urn))
          {
            return createFunction.FunctionId?.Equals(vis.ChannelTypeId) == true ||
                   createFunction.ChannelTypeUrn?.Equals(vis.ChannelTypeUrn) == true;
          }
        }
        else
        {
          Log.Debug($"There is more than one visualization connected to the group visualization channel '{channel.EntityName}'.");
        }
      }
      return false;
    }

    private bool IsFeaturedVisualizationChannel(IChannelModel channel)
    {
      // Channels recognised as a SyriTro sensor or actuator are excluded here, because actuators
      // are already handled by IsSyriTroActuator.
      if (!IsSyriTroSensor(channel) && !IsSyriTroActuator(channel))
      {
        var visualizationFunctions = functionService.GetAssociatedFunctions(channel)?.ToArray();
        if (visualizationFunctions?.Length == 1)
        {
          // Single on a one-element array returns that element, which can itself be null, hence
          // the next check.
          var vis = visualizationFunctions.Single();
          if (vis != null)
          {
            // The function must take its data as a feature and from the first connection; either
            // condition alone is not enough.
            if (vis.AssignmentType == Core.Contracts.Channel.DataAssignmentType.Feature &&
                vis.AssignmentSelection == Core.Contracts.Channel.DataAssignmentSelection.FirstConnection)
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    private bool IsAssociatedDualTecChannel(IChannelModel channel)
    {
      // Both URNs must be present; if either is missing, the channel is not treated as DualTec.
      return dualTecInformationParameterInvestigator.GetChannelUrn(channel) != null &&
             dualTecInformationParameterInvestigator.GetStyleUrn(channel) != null;
    }

    private ISlotCreateFunctionModel FindMatchingCreateFunction(IChannelModel channel)
    {
      // IsNullOrWhiteSpace also rejects empty and blank slot ids, so such channels never get a
      // create function.
      if (channel?.SlotId != null && !string.IsNullOrWhiteSpace(channel.SlotId))
      {
        if(componentService.GetHostingComponent(channel) is ISlotHostModel hostModel)
        {
          // Gathers, across every slot of the hosting component, the slot channels whose id equals
          // that slot's selected operation and whose create function points over this channel's
          // slot id. Slots without a selected operation contribute nothing, and missing slot
          // definitions leave the array null.
          var channels = hostModel.SlotDefinitions?.FindSlots()
                                  .SelectMany(slot =>
                                              {   
                                                var selectedOperation = slotConnectionService.GetSelectedOperationId(hostModel, slot);
                          
                                                if (selectedOperation != null)
                                                {
                                                  return slot.SlotChannels.Where(ch => ch.Id.Equals(selectedOperation) && ch.CreateFunction?.OverChannelId?.Equals(channel.SlotId) == true);
                                                }          
                                                return Enumerable.Empty<ISlotChannelModel>();
                                              })
                                  .ToArray();
          // One match is the normal case. The filter already requires a non-null create function,
          // so a single match always returns here.
          var groupFunction = channels?.Length == 1 ? channels.Single() : null;
          if (groupFunction?.CreateFunction != null)
          {
            return groupFunction.CreateFunction;
          }
          // With several matches, a warning is logged and the first match in slot order is used.
          // Zero matches fall through to null.
          if (channels != null && channels.Length > 1)
          {
            Log.Warn("There are too many channels matching the conditions.");
            return channels.First().CreateFunction;
          }
        }
      }
      return null;
    }

    #endregion
  }
}
