namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Runs repair and validation on the current project and keeps the resulting messages in
    /// ValidationMessages for later display.
    /// </summary>
    public interface IProjectIntegrityService
    {
        /// <summary>
        /// Gets the validation messages.
        /// </summary>
        /// <value>The validation messages.</value>
        List<string> ValidationMessages { get; }

        /// <summary>
        /// Performs a repair and validation of the project.
        /// </summary>
        /// <returns></returns>
        bool RepairAndValidate();

        /// <summary>
        /// Performs a repair of the project.
        /// </summary>
        /// <returns></returns>
        bool Repair();
    }
}
