/*
 * Holds a batch entry's relative URL, operation and undo flag. The setters are private, so the
 * values are fixed once the object is constructed.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.EntityContainer.Batch
{
    public class BatchInfo : IBatchInfo
    {
        public BatchInfo(RestUri url, BatchOperation operation, bool undoable)
        {
            Url = url;
            Operation = operation;
            Undoable = undoable;
        }

        public RestUri Url { get; private set; }
        public BatchOperation Operation { get; private set; }
        public bool Undoable { get; private set; }
    }
}
