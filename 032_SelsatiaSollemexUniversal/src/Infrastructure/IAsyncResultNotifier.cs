namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    /// Shows status texts to the user, implemented by AsyncResultNotifier.
    /// </summary>
    public interface IAsyncResultNotifier
    {
        bool FirmwareUpdateVisible { get; set; }

        void Notify(string text, InfoMessageEventLevel isError);

        void NotifyFirmwareUpdateDialog(string text, InfoMessageEventLevel isError);
    }
}
