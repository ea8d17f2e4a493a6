namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// The clipboard, for copy and paste of items under a format name.
    /// </summary>
    public interface IClipboard
    {
        bool HasData(string format);

        object GetData(string format);

        T GetData<T>(string format) where T : class;

        void SetData(string format, object data);
    }
}
