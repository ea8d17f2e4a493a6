namespace LogicModule.Nodes
{
    /// <summary>
    /// Class TimeoutMode.
    /// </summary>
    public static class TimeoutMode
    {
        /// <summary>
        /// Gets the continue timeout mode. Used for the TimeoutMode parameter.
        /// </summary>
        /// <value>The continue timeout mode.</value>
        public const string Continue = "Continue";

        /// <summary>
        /// Gets the discontinue timeout mode. Used for the TimeoutMode parameter.
        /// </summary>
        /// <value>The discontinue timeout mode.</value>
        public const string Discontinue = "Discontinue";

        /// <summary>
        /// Gets the fallback timeout mode. Used for the TimeoutMode parameter.
        /// </summary>
        /// <value>The fallback timeout mode.</value>
        public const string Fallback = "Fallback";
    }
}
