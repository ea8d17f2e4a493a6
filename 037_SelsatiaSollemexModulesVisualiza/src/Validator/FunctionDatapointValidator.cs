/*
 * Warns about mandatory datapoint views left unlinked on functions that are unassigned or in
 * single datapoint mode. For each function it opens a repository and filters the function's
 * datapoint views through IsDatapointMandatory. For each unlinked mandatory view, it then checks
 * whether a channel covers the function instead. Each remaining gap yields its own warning, whose
 * text combines the function name with a datapoint label from the localization service.
 */
using System;
using System.Linq;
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
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Validator
{
	public class FunctionDatapointValidator : ValidatorBase, IValidator
	{
		private readonly IFunctionService functionService;
		private readonly IBuildingStructureExtractor buildingStructureExtractor;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IPackageDefinitionProvider packageDefinitionProvider;
		private readonly ILocalizationService localizationService;

		/// <summary>
		/// Uses the same header resource as the channel validator, giving both validators one error
		/// source.
		/// </summary>
		private readonly string errorSourceFunction = Resources.Resources.FunctionDatapointValidatorHeaderName;

		public FunctionDatapointValidator(
			IFunctionService functionService,
			IBuildingStructureExtractor buildingStructureExtractor, 
			IRepositoryFactory repositoryFactory, 
			IPackageDefinitionProvider packageDefinitionProvider,
			ILocalizationService localizationService)
		{
			this.functionService = functionService;
			this.buildingStructureExtractor = buildingStructureExtractor;
			this.repositoryFactory = repositoryFactory;
			this.packageDefinitionProvider = packageDefinitionProvider;
			this.localizationService = localizationService;
		}

		protected override void ValidateInternal()
		{
			foreach (var function in functionService.GetFunctions())
			{
				// Each function gets its own repository, which is disposed when its checks finish.
				using (var repository = repositoryFactory.CreateRepository())
				{
					// Mandatory views are resolved for every function before the mode test, so the
					// package lookup runs even for functions this check then skips.
					var mandatoryDatapoints = repository.GetChildCollection<IDatapointviewModel>(function, QualifiedName.DatapointViews).Where(dpv => this.IsDatapointMandatory(function, dpv)).ToArray();
					// Channel mode and datapoint list mode are validated in FunctionChannelValidator
					if ((function?.AssignmentType == DataAssignmentType.NotAssigned) || // no assignment type
						(function?.AssignmentType == DataAssignmentType.Datapoint && function.AssignmentSelection == DataAssignmentSelection.Single)) // Datapoint and single mode
					{
						foreach (var mandatoryDatapoint in mandatoryDatapoints)
						{
							// A view warns only if it has no datapoint in any of the three
							// associations and the function has no linked channel; a linked
							// channel suppresses all of the function's warnings. Example: three
							// mandatory views, one linked, and no channel give two warnings.
							if (this.ReceiveAssociatedDatapoint(repository, mandatoryDatapoint) == null && ReceiveAssociatedChannel(repository, function) == null)
							{
								// The format receives the function name first and the datapoint
								// label second.
								var localizedWarning = string.Format(Properties.Resources.FunctionDatapointValidatorMissingDataPointMessage, function.EntityName, ReceiveLocalizedDatapointLabel(function, mandatoryDatapoint));
								this.AddFunctionMessage(errorSourceFunction, ErrorLevel.Warning, localizedWarning, function.Id);
							}
						}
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
			// Returns null when the association yields null or nothing; otherwise returns the
			// first linked channel.
			return repository.GetAssociatedEntities<IChannelModel>(channelviewModel, QualifiedName.ChannelViewsToChannels)?.FirstOrDefault();
		}
		#region Functions

		/// <summary>
		/// Navigates toward the target when one is given and toward the building root otherwise;
		/// both requests are built with the "ProjectCheck" argument.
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
			// Blocks on the task's Result to fetch the definition of the datapoint at the view's
			// Index for the function's channel type.
			var dataPointDefinition = packageDefinitionProvider.GetChannelDataPointAsync(functionModel, functionModel.ChannelTypeUrn, datapointviewModel.Index, true).Result;
			// Only the value "M", compared ignoring case, makes the view mandatory; missing
			// definitions and blank values do not.
			return !string.IsNullOrWhiteSpace(dataPointDefinition?.Mandatory) && dataPointDefinition.Mandatory.Equals("M", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Return the Datapoint name, matching to channel type
		/// </summary>
		/// <returns>Return database name when no datapoint was found</returns>
		private string ReceiveLocalizedDatapointLabel(IFunctionModel functionModel, IDatapointviewModel datapointviewModel)
		{
			// Finds the localized channel definition and picks the datapoint with the view's
			// Index; SingleOrDefault throws if two datapoints share that Index. A null definition
			// or no matching Index falls back to the view's EntityName.
			return this.localizationService.GetChannelDefinitionAsync(functionModel, functionModel.ChannelTypeUrn, true).Result?.DataPoints.SingleOrDefault(dp => dp.Index == datapointviewModel.Index)?.Name
			       ?? datapointviewModel.EntityName;
		}

		#endregion

	}
}
