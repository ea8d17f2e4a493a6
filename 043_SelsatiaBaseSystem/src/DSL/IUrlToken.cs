namespace Selsatia.BaseSystem.DSL
{
    /// <summary>
    /// Tokenizes/deconstructs the specified token.
    /// </summary>
    public interface IUrlToken<out T>
    {
        /// <summary>
        /// Parses the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        T Parse(string token);
    }
}
