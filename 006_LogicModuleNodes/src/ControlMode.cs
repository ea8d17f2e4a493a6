namespace LogicModule.Nodes
{
    /// <summary>
    /// Class ControlMode.
    /// </summary>
    public static class ControlMode
    {
        /// <summary>
        /// Gets the heating mode. Used for the ControlMode parameter.
        /// </summary>
        /// <value>The heating mode.</value>
        public const string Heat = "Heat";

        /// <summary>
        /// Gets the cooling mode. Used for the ControlMode parameter.
        /// </summary>
        /// <value>The cooling mode.</value>
        public const string Cool = "Cool";
    }
}
