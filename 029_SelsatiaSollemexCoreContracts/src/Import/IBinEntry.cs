/*
 * Import entry holding binary content in a settable Stream; it is IDisposable, so whoever creates
 * one must dispose it.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System;
    using System.IO;

    public interface IBinEntry : IEntry, IDisposable
    {
        Stream Stream { get; set; }

        bool IsEmpty { get; }

        byte[] GetContent();

        void SaveContent(byte[] newStreamContent);
    }
}
