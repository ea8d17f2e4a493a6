namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Factory that represents the precondition of having a <see cref="IAlarmComponentDefinitionMapper"/> 
    /// that is able
    /// </summary>
    public interface IComponentDefinitionMapperFactory
    {
        /// <summary>
        /// Produces a <see cref="IAlarmComponentDefinitionMapper"/> that is able to provide dictionary or this sort of 
        /// services depending on the backend (e.g. NICE or S+V).
        /// </summary>
        IAlarmComponentDefinitionMapper Create();
    }
}
