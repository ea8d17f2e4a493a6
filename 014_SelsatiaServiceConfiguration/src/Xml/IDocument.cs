/*
 * Defines the base document shape: settable id, name, author, creation time and last-modified
 * time, plus Serialize, which produces a string.
 */
using System;

namespace Selsatia.Service.Configuration.Xml
{
    public interface IDocument
    {
        string Id { get; set; }

        string Name { get; set; }

        DateTime Created { get; set; }

        DateTime LastModified { get; set; }

        string Author { get; set; }

        string Serialize();
    }
}
