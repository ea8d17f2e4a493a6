/*
 * Result of turning a device configuration into a project: Code is 0 on success and negative for
 * each failure, with a message, plus the created project and its details on success.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
	public class ConfigurationToProjectResult : IConfigurationToProjectResult
	{
		public int Code { get; internal set; }

		public string Message { get; internal set; }

		public IProjectModel Content { get; internal set; }

		public IResultDetails ResultDetails { get; internal set; }
	}
}
