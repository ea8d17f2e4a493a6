namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Describes the converters results that can occur during conversion.
    /// </summary>
    public enum ConversionResultEnum
    {
        /// <summary>
        /// Result is undefined.
        /// </summary>
        Undefined, 

        /// <summary>
        /// The conversion failed.
        /// </summary>
        Failed, 

        /// <summary>
        /// The conversion resulted in partial success.
        /// </summary>
        PartialSuccess, 

        /// <summary>
        /// The conversion was successful.
        /// </summary>
        Success
    }
}
