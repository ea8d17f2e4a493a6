/*
 * Reads a Version from a manifest file; the content stream is optional and defaults to null.
 */
namespace Sollemex.LogicModule.Editor.Utility
{
    using System;
    using System.IO;

    public interface INodePackageVersionProvider
    {
        Version GetVersion(string manifestFile, Stream manifestContent = null);
    }
}
