namespace Selsatia.Sollemex.Universal.Interfaces.Validators
{
    /// <summary>
    /// Validates a name against requirements.
    /// </summary>
    public interface INameValidator
    {
        /// <summary>
        /// Determines whether the specified name is valid or not.
        /// </summary>
        /// <param name="name">The name.</param>
        bool IsValid(string name);
    }
}
