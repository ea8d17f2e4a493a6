namespace Selsatia.Service.Configuration.Handler.ClearUndoStack
{
    using Selsatia.BaseSystem.Url;
    using Selsatia.Service.Configuration.Handler.Request.Parser;

    /// <summary>
    /// The project whose undo stack is cleared.
    /// </summary>
    public class ClearUndoStackParameter : RequestParameterBase
    {
        public ClearUndoStackParameter(RestUri url, string projectId) : base(url)
        {
            this.ProjectId = projectId;
        }

        public string ProjectId { get; private set; }
    }
}
