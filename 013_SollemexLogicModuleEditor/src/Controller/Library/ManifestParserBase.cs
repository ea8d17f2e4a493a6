/*
 * Reads a manifest as JSON text and deserializes it into a caller-chosen reference type with
 * JavaScriptSerializer, logging and returning null rather than throwing when the content cannot be
 * turned into an object. Parse takes a factory that yields the reader, so a derived class decides
 * how the file is opened, while ParsePath opens the given path directly; both read the whole
 * stream into one string before deserializing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web.Script.Serialization;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Sollemex.LogicModule.Editor.Controller.Library
{
    internal abstract class ManifestParserBase
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ManifestParserBase));

        /// <summary>
        /// The reader is created before the try block, so an exception thrown by createReader
        /// itself is not caught or logged here and reaches the caller; only reading and
        /// deserialization failures become a logged null.
        /// </summary>
        protected TNode Parse<TNode>(Func<StreamReader> createReader, string fileName) where TNode : class
        {
            //So the IO Wrapper from the Universal must be created by the calling class since this class does not have the required references 
            using (var reader = createReader())
            {
                try
                {
                    var serializer = new JavaScriptSerializer();
                    var result = serializer.Deserialize<TNode>(reader.ReadToEnd()); 
                    // A null result is logged but still returned, so callers get null both here
                    // and when an exception was caught, and must check for it either way.
                    if (result == null)
                    {
                        Log.Error("Manifest file could not be parsed. Filepath is: \n " + fileName);
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Log.Error("Manifest file could not be parsed. See the following Error for further information. Filepath is: \n " + fileName + ".", e);

                    return null;
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        protected TNode ParsePath<TNode>(string manifestFile) where TNode : class
        {
            // Unlike Parse, a missing or unreadable path throws from the StreamReader constructor
            // outside the try, so that failure is neither logged nor turned into null.
            using (var reader = new StreamReader(manifestFile))
            {
                try
                {
                    var serializer = new JavaScriptSerializer();
                    var result = serializer.Deserialize<TNode>(reader.ReadToEnd());
                    if (result == null)
                    {
                        Log.Error("Manifest file could not be parsed. Filepath is: \n " + manifestFile);
                    }

                    return result;
                }
                catch (Exception e)
                {
                    Log.Error("Manifest file could not be parsed. See the following Error for further information. Filepath is: \n " + manifestFile + ".", e);

                    return null;
                }
                finally
                {
                    reader.Close();
                }
            }
        }
    }
}
