/*
 * Exposes the door communication part of the current project and that part's system type, both
 * read through the current project provider.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Models;
using System;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Services
{
	public class DoorCommunicationProjectPartService : IDoorCommunicationProjectPartService
	{
		private readonly ICurrentProjectProvider projectProvider;

		public DoorCommunicationProjectPartService(ICurrentProjectProvider projectProvider,
															 IRepositoryFactory repositoryFactory)
		{
			this.projectProvider = projectProvider;

			// The system type is read from the project part on the first access of SystemType and
			// then cached, so later changes to the current project part are not reflected.
			this.systemType = new Lazy<SystemTypeEnum>(() => ProjectPart.SystemType);
		}

		/// <summary>
		/// The project part is fetched from the provider again on every access, unlike the cached
		/// system type.
		/// </summary>
		public IProjectPartModel ProjectPart => projectProvider.GetProjectPart<IDoorCommunicationProjectPartModel>();

		private Lazy<SystemTypeEnum> systemType;

		public SystemTypeEnum SystemType => this.systemType.Value;
	}
}
