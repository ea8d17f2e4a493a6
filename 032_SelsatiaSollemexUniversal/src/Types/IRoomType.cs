namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// A room template, named after its room type.
    /// </summary>
    public interface IRoomType : ILocationBase
    {
        UiTypeEnum UiType { get; }
    }
}
