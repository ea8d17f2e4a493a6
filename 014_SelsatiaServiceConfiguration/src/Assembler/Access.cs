namespace Selsatia.Service.Configuration.Assembler
{
    /// <summary>
    ///     Determines the kind of the access
    /// </summary>
    public enum Access
    {
        /// <summary>
        ///     Read Access
        /// </summary>
        Read,

        /// <summary>
        ///     Write Access
        /// </summary>
        Write,

        /// <summary>
        ///     Read and Write Access
        /// </summary>
        ReadWrite
    }
}
