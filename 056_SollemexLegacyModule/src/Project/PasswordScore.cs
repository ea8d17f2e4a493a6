namespace Sollemex.LegacyModule.Project
{
    /// <summary>
    /// The password score.
    /// </summary>
    public enum PasswordScore
    {
        /// <summary>
        /// The blank.
        /// </summary>
        Blank, 

        /// <summary>
        /// The very weak.
        /// </summary>
        VeryWeak, 

        /// <summary>
        /// The weak.
        /// </summary>
        Weak, 

        /// <summary>
        /// The medium.
        /// </summary>
        Medium, 

        /// <summary>
        /// The strong.
        /// </summary>
        Strong, 

        /// <summary>
        /// The very strong.
        /// </summary>
        VeryStrong
    }
}
