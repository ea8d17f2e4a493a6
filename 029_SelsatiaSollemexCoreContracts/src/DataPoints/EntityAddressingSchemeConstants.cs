namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// Defines the addressing scheme constants
    /// </summary>
    public class EntityAddressingSchemeConstants
    {
        /// <summary>
        /// Gets the undefined prefix.
        /// </summary>
        /// <value>
        /// The undefined prefix.
        /// </value>
        public static string UndefinedPrefix => "undefined";
    }
}
