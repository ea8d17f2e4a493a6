using Selsatia.BaseSystem.Data;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// Records one change of an entity on the undo stack, in the log of its context.
    /// </summary>
    public class UndoStackPushCommand : IUndoStackPushCommand
    {
        private readonly IUndoStack stack;
        private readonly IUndoLogContext context;

        public UndoStackPushCommand(IUndoStack stack, IUndoLogContext context, Action action, EntityCategory category)
        {
            this.stack = stack;
            this.context = context;
            Action = action;
            Category = category;
        }

        public Action Action { get; private set; }

        public EntityCategory Category { get; private set; }

        public void Execute(EntityKey id)
        {
            stack.PushOnStack(context, id, Action, Category);
        }
    }
}
