namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    /// <summary>
    /// States handed to OutputFunction and TransitionFunction. No caller names a member.
    /// </summary>
    public enum BehaviorStates
    {
    }
}
