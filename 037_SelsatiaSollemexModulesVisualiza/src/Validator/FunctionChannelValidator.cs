/*
 * Raises project-check warnings for functions whose data assignment is incomplete, in channel mode
 * or in datapoint list mode. ValidateInternal walks every function from the function service and
 * opens a repository for each one. It looks up channel and datapoint associations through that
 * repository, and the package definition provider decides which datapoint views are mandatory.
 * Each gap found becomes a warning through AddFunctionMessage, which attaches navigation requests
 * built toward the function's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Validator
{
	public class FunctionChannelValidator : ValidatorBase, IValidator
	{
		private readonly IFunctionService functionService;
		private readonly IBuildingStructureExtractor buildingStructureExtractor;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IPackageDefinitionProvider packageDefinitionProvider;
		/// <summary>
		/// Uses the same header resource as the datapoint validator, so warnings from both
		/// validators carry the same error source.
		/// </summary>
		private readonly string errorSourceFunction = Resources.Resources.FunctionDatapointValidatorHeaderName;

		public FunctionChannelValidator(
			IFunctionService functionService,
			IBuildingStructureExtractor buildingStructureExtractor, 
			IRepositoryFactory repositoryFactory, IPackageDefinitionProvider packageDefinitionProvider)
		{
			this.functionService = functionService;
			this.buildingStructureExtractor = buildingStructureExtractor;
			this.repositoryFactory = repositoryFactory;
			this.packageDefinitionProvider = packageDefinitionProvider;
		}

		protected override void ValidateInternal()
		{
			foreach (var function in functionService.GetFunctions())
			{
				// A fresh repository is created for each function and disposed when that
				// function's checks finish, so no repository outlives one iteration.
				using (var repository = repositoryFactory.CreateRepository())
				{
					if (function.AssignmentType == DataAssignmentType.Channel)
					{
						// In channel mode the only requirement is a linked channel; when there is
						// none, one warning names the function.
						if (this.ReceiveAssociatedChannel(repository, function) == null)
							AddFunctionMessage(errorSourceFunction, ErrorLevel.Warning, string.Format(Properties.Resources.FunctionChannelValidatorMissingChannelMessage, function.EntityName), function.Id);
					}
					else if (function.AssignmentType == DataAssignmentType.Datapoint && function.AssignmentSelection == DataAssignmentSelection.List && this.ReceiveAssociatedChannel(repository, function) == null) // Datapoint Mode Single is validated in FunctionDatapointValidator
					{
						// Check if any datapoint point is assigned
						var gdsDatapoints = repository.GetChildCollection<IDatapointviewModel>(function, QualifiedName.DatapointViews).Where(dpv => this.IsDatapointMandatory(function, dpv)).ToArray();
						// This branch is reached only in datapoint list mode when no channel is
						// linked. The flag starts true when no view is mandatory, so zero
						// mandatory datapoints never warn. Example: two mandatory views with
						// neither linked leave it false and give one warning.
						var anyDatapointAssigned = !gdsDatapoints.Any();
						foreach (var gdsDatapoint in gdsDatapoints)
						{
							if (this.ReceiveAssociatedDatapoint(repository, gdsDatapoint) != null)
							{
								anyDatapointAssigned = true;
								// One linked mandatory datapoint satisfies the whole list, so the
								// search stops at the first hit.
								break;
							}
						}
						if (!anyDatapointAssigned)
							AddFunctionMessage(errorSourceFunction, ErrorLevel.Warning, string.Format(Properties.Resources.FunctionChannelValidatorMissingChannelMessage, function.EntityName), function.Id);
					}
				}
			}
		}

		/// <summary>
		/// Receives the first associated datapoint.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="datapointviewModel">The dpv view model.</param>
		private IDataPointModel ReceiveAssociatedDatapoint(IRepository repository, IDatapointviewModel datapointviewModel)
		{
			// Gruppenobjekt is the highest prio
			return repository.GetAssociatedEntities<IDataPointModel>(datapointviewModel, QualifiedName.KnxDataPointsAndDataPointViewsAssociation)?.FirstOrDefault()
			       // Datapoint as second prio
			       ?? repository.GetAssociatedEntities<IDataPointModel>(datapointviewModel, QualifiedName.DeviceDataPointsAndDataPointViewsAssociation)?.FirstOrDefault()
			       // Physical Port
			       ?? repository.GetAssociatedEntities<IDataPointModel>(datapointviewModel, QualifiedName.InternalDataPointsAndDataPointViewsAssociation)?.FirstOrDefault();
		}

		/// <summary>
		/// Receives the first associated channel.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <param name="channelviewModel">The dpv view model.</param>
		private IChannelModel ReceiveAssociatedChannel(IRepository repository, IFunctionModel channelviewModel)
		{
			// Returns the first channel linked through the ChannelViewsToChannels association, or
			// null when the repository returns null or an empty set.
			return repository.GetAssociatedEntities<IChannelModel>(channelviewModel, QualifiedName.ChannelViewsToChannels)?.FirstOrDefault();
		}
		#region Functions

		/// <summary>
		/// Builds navigation requests toward the target, or toward the building root when no target
		/// is given, and passes the message to the base class Add.
		/// </summary>
		private void AddFunctionMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, IIdObject selectedtarget = null)
		{
			var navigationRequestList = selectedtarget != null
				? this.buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(selectedtarget, "ProjectCheck").ToList()
				: this.buildingStructureExtractor.GetNavigationRequestToBuildingRoot("ProjectCheck").ToList();
			this.Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, navigationRequestList));
		}

		/// <summary>
		/// Check if datapoint is mandatory
		/// </summary>
		private bool IsDatapointMandatory(IFunctionModel functionModel, IDatapointviewModel datapointviewModel)
		{
			// Looks up the package definition of the datapoint at the view's Index for the
			// function's channel type, waiting synchronously on the task's Result.
			var dataPointDefinition = packageDefinitionProvider.GetChannelDataPointAsync(functionModel, functionModel.ChannelTypeUrn, datapointviewModel.Index, true).Result;
			// A datapoint is mandatory only when the definition exists and its Mandatory value is
			// "M" in any case. A missing definition, a null or whitespace value, or any other
			// value counts as optional.
			return !string.IsNullOrWhiteSpace(dataPointDefinition?.Mandatory) && dataPointDefinition.Mandatory.Equals("M", StringComparison.OrdinalIgnoreCase);
		}

		#endregion

	}
}
