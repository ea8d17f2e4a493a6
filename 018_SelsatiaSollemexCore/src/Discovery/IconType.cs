namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Icons a discovered device shows for its connection warning, by the icon id the visualization icon resolver
    /// looks up; an id that the resolver's table does not hold gives its default icon.
    /// </summary>
    public static class IconType
    {
        public const string StateAuthIcon = "StateAuthIcon";
        public const string StatePasswordWrongIcon = "StatePasswordWrongIcon";
    }
}
