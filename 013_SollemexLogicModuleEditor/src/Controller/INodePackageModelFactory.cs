/*
 * Declares three ways to get a package model: from a manifest file path, from a zip file on disk,
 * or from a stream holding a zip.
 */
using System.IO;
using Sollemex.LogicModule.Editor.Contracts.Public;

namespace Sollemex.LogicModule.Editor.Controller
{
    internal interface INodePackageModelFactory
    {
        INodePackageModel ParseManifest(string path);

        INodePackageModel ParseManifestFromZip(string fileFullName);

        INodePackageModel ParseManifestFromStream(Stream s);
    }
}
