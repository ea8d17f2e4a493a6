namespace Selsatia.Sollemex.Universal.Types.DragDrop
{
    public enum DragDropOperations
    {
        /// <summary>
        /// NotSet is 0, which is the default value, so an operation that was never assigned reads
        /// as NotSet.
        /// </summary>
        NotSet = 0,
        Copy = 1,
        Move = 2,
        Duplicate = 3,
        ReOrder = 4,
        Create = 5,
        Link = 6,
        Pair = 7,
        Update = 8,
    }
}
