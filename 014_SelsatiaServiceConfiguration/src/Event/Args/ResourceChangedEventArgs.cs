namespace Selsatia.Service.Configuration.Event.Args
{
    using System;
    using Selsatia.BaseSystem.Url;

    /// <summary>
    /// A change of a resource: its URL, its uid, when it changed, and an id of its own.
    /// </summary>
    public abstract class ResourceChangedEventArgs : EventArgs
    {
        protected ResourceChangedEventArgs(RestUri url, string uid, DateTime changedTime)
        {
            this.Url = url;
            this.Uid = uid;
            this.ChangedTime = changedTime;
            this.Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }

        public RestUri Url { get; private set; }

        public string Uid { get; private set; }

        public DateTime ChangedTime { get; private set; }
    }
}
