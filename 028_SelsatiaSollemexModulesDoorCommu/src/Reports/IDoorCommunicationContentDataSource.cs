namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
    /// <summary>
    /// The content of a door communication report chapter.
    /// </summary>
    public interface IDoorCommunicationContentDataSource
    {
    }
}
