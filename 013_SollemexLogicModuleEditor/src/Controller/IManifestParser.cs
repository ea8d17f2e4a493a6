/*
 * Declares manifest parsing: the factory picks a parser by manifest version from a path or
 * optional stream, and the parser builds the package model.
 */
using System.IO;
using Sollemex.LogicModule.Editor.Contracts.Public;

namespace Sollemex.LogicModule.Editor.Controller
{
    public interface IManifestParser
    {
        INodePackageModel ParseManifest(string file, Stream content = null);
    }

    public interface IManifestParserFactory
    {
        IManifestParser GetParserByVersion(string file, Stream content = null);
    }
}
