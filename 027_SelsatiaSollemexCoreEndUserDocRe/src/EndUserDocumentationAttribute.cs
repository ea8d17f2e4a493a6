using System;

namespace Selsatia.Sollemex.Core.EndUserDoc
{
    /// <summary>
    /// Names the page of the end-user documentation that describes the marked class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EndUserDocumentationAttribute : Attribute
    {
        public EndUserDocumentationAttribute(string documentationPath)
        {
            DocumentationPath = documentationPath;
        }

        public string DocumentationPath { get; }
    }
}
