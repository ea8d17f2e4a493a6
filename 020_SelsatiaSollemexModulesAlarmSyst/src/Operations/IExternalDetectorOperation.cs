namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    /// <summary>
    /// Describes operation that throws when repository throws
    /// </summary>
    public interface IExternalDetectorOperation
    {
        /// <summary>
        /// Changes usage of external detector. If external detector shall not be used, security area will put needed areas
        /// to internal detector. If external detector shall be used change is only saved if repository is success.
        /// </summary>
        /// <param name="repository">Repository used for changes</param>
        /// <param name="securityAreaModel">Area that changed external detector usage</param>
        /// <param name="subDeviceModel">The subDevice</param>
        void ChangeExternalDetectorUsage(IRepository repository, ISecurityAreaModel securityAreaModel, ISubDeviceModel subDeviceModel);
    }
}
