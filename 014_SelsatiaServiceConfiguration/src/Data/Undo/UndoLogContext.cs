/*
 * Builds undo push commands that all share one undo stack and this context. Each factory method
 * fixes an Action and an EntityCategory. The Xml methods use Doc, the association methods use
 * Assoc and the file methods use File. Documents and files get insert, delete and update, but
 * associations get only insert and delete.
 */
using System;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoLogContext : IUndoLogContext
    {
        private readonly IUndoStack stack;
        /// <summary>
        /// Log is never assigned in this class; it stays null until it is set from outside.
        /// </summary>
        public UndoLogEntry Log { get; set; }

        /// <summary>
        /// The constructor is internal, so only code in this assembly creates contexts; a null
        /// stack is rejected at once.
        /// </summary>
        internal UndoLogContext(IUndoStack stack)
        {
            if (stack == null) throw new ArgumentNullException("stack");
            this.stack = stack;
        }

        public IUndoStackPushCommand CreateInsertXmlCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Insert, EntityCategory.Doc);
        }

        public IUndoStackPushCommand CreateDeleteXmlCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Delete, EntityCategory.Doc);
        }

        public IUndoStackPushCommand CreateUpdateXmlCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Update, EntityCategory.Doc);
        }

        public IUndoStackPushCommand CreateInsertAssociationCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Insert, EntityCategory.Assoc);
        }

        public IUndoStackPushCommand CreateDeleteAsscoiationCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Delete, EntityCategory.Assoc);
        }

        public IUndoStackPushCommand CreateInsertFileCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Insert, EntityCategory.File);
        }

        public IUndoStackPushCommand CreateDeleteFileCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Delete, EntityCategory.File);
        }

        public IUndoStackPushCommand CreateUpdateFileCommand()
        {
            return new UndoStackPushCommand(stack, this, Action.Update, EntityCategory.File);
        }
    }
}
