using System.Windows;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// <see cref="IClipboard"/> over the system clipboard.
    /// </summary>
    public class ClipboardAbstraction : IClipboard
    {
        public bool HasData(string format)
        {
            return Clipboard.ContainsData(format);
        }

        public object GetData(string format)
        {
            return Clipboard.GetData(format);
        }

        public T GetData<T>(string format) where T : class
        {
            return GetData(format) as T;
        }

        public void SetData(string format, object data)
        {
            Clipboard.SetData(format, data);
        }
    }
}
