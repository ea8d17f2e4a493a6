namespace Selsatia.Service.Configuration.Handler.ChangesEvent.Parameter
{
    using System;

    /// <summary>
    /// A client's trigger: the URL whose changes it wants, and whether changes below it count.
    /// </summary>
    public class EventTrigger
    {
        public EventTrigger(Uri url, bool recursive)
        {
            this.Url = url;
            this.Recursive = recursive;
        }

        public Uri Url { get; private set; }

        public bool Recursive { get; private set; }
    }
}
