namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    /// <summary>Provides navigation constants.</summary>
    public class NavigationConstants
    {
        /// <summary>The project conformity check view.</summary>
        public const string ProjectCheck = nameof(ProjectCheck);
    }
}
