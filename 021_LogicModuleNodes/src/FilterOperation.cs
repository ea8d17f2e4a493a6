namespace LogicModule.Nodes
{
    /// <summary>
    /// Filter Operations.
    /// </summary>
    public static class FilterOperation
    {
        /// <summary>
        /// On Operation.
        /// </summary>
        public const string On = "On";

        /// <summary>
        /// Off Operation.
        /// </summary>
        public const string Off = "Off";

        /// <summary>
        /// Ignore Operation.
        /// </summary>
        public const string Ignore = "Ignore";

        /// <summary>
        /// Toggle Operation.
        /// </summary>
        public const string Toggle = "Toggle";
    }
}
