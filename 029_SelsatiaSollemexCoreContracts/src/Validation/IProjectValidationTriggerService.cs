namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Starts the project validation when the project changes; resolved once at start.
    /// </summary>
    public interface IProjectValidationTriggerService
    {
    }
}
