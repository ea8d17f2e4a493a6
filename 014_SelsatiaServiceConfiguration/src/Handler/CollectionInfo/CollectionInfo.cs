namespace Selsatia.Service.Configuration.Handler.CollectionInfo
{
    /// <summary>
    /// A collection and the number of its entities.
    /// </summary>
    public class CollectionInfo
    {
        public CollectionInfo(string url, int entityCount)
        {
            this.Url = url;
            this.EntityCount = entityCount;
        }

        public string Url { get; private set; }

        public int EntityCount { get; private set; }
    }
}
