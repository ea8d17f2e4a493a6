namespace Selsatia.Sollemex.Universal.Types.DragDrop
{
    public enum DragDropOperations
    {
        /// <summary>
        /// None is 0, which is the default value, so an operation that was never assigned reads
        /// as None.
        /// </summary>
        None = 0,
        Copy = 1,
        Move = 2,
        Duplicate = 3,
        Reorder = 4,
        Create = 5,
        Link = 6,
        Pair = 7,
        Update = 8,
        Activation = 9,
        Assign,
        AssignNew,
        CopyNested,
        CopyPositioned,
        DropAsLink,
        Insert,
        L1Controller,
        L2Controller,
        LinkMove,
        LinkNested,
        LinkPositioned,
        MoveNested,
        MoveWrapped,
        New,
        PassiveActivation,
        Reject,
        RemoveFromExistingCollection,
        TransferModelOnly,
        Unassign,
    }
}
