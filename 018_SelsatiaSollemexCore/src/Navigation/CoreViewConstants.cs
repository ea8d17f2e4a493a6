namespace Selsatia.Sollemex.Core.Navigation
{
    /// <summary>
    /// Names of the shell's regions that Core navigates into.
    /// </summary>
    public static class CoreViewConstants
    {
        public const string MiddleRegion = "MiddleRegion";
    }
}
