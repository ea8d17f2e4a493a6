/*
 * Carries a parsed undo or redo request: the request URL, whether the operation is an undo rather
 * than a redo, and the trimmed URL of the target log entry.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.UndoRedo.Parser
{
    public class UndoRedoRequestParameter : RequestParameterBase
    {
        public UndoRedoRequestParameter(RestUri url, bool isUndo, RestUri logEntryUrl) : base(url)
        {
            IsUndo = isUndo;
            LogEntryUrl = logEntryUrl;
        }

        public bool IsUndo { get; private set; }

        public RestUri LogEntryUrl { get; private set; }
    }
}
