/*
 * Base for storing common information objects as binary files under the machine-wide application
 * data folder; derived classes choose the file name. Writing opens or creates the file and
 * serializes the model. Reading deserializes through a binder that admits only string and types
 * from this assembly. The file-based read and write log failures instead of throwing.
 * CreateDefaultFileAndDirectory writes the given model only when no file exists yet.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Selsatia.Sollemex.Core.Interfaces.CommonInformation;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.CommonInformation
{
    public abstract class CommonInformationSerializer : ICommonInformationSerializer
    {
        /// <summary>
        /// The logger is static and named after the installer serializer, so messages from every
        /// subclass appear under that name.
        /// </summary>
        protected static readonly ILog Log = EnUsLogManager.GetLogger(typeof(InstallerInformationModelSerializer));

        public abstract string FileName { get; }

        public string CommonInformationFilePath
        {
            get { return Path.Combine(CommonInformationPath, FileName); }
        }

        public string CommonInformationPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selsatia", "Selsatia Project Assistant", "CommonInformations");

        protected static object DeserializeInternal(Stream file)
        {
            var formatter = new BinaryFormatter { Binder = new CommonInformationBinder() };
            return formatter.Deserialize(file);
        }

        protected void SerializeInternal(object model)
        {
            try
            {
                using (var stream = FileStreamHelper.TryOpenFile(CommonInformationFilePath, true, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    var formatter = new BinaryFormatter();
                    // A null model is written as an empty string, which the binder admits when the
                    // file is read back.
                    formatter.Serialize(stream, model ?? string.Empty);
                    stream.Close();
                }
            }
            catch (Exception)
            {
                Log.Info("unable to serialize CommonInformation");
            }
        }

        protected virtual object DeserializeInternal()
        {
            try
            {
                using (var stream = FileStreamHelper.TryOpenFile(CommonInformationFilePath, true, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // A null stream from TryOpenFile falls through to return null, the same as a
                    // failed read.
                    if (stream != null)
                    {
                        return DeserializeInternal(stream);
                    }
                }
            }
            catch (Exception)
            {
                Log.Info("unable to deserialize CommonInformation");
            }

            return null;
        }

        protected void CreateDefaultFileAndDirectory(object model)
        {
            if (!new DirectoryInfo(CommonInformationPath).Exists)
            {
                Directory.CreateDirectory(CommonInformationPath);
            }

            if (!new FileInfo(CommonInformationFilePath).Exists)
            {
                SerializeInternal(model);
            }
        }

        private sealed class CommonInformationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // string is matched by full type name regardless of assembly, which covers the
                // empty-string value written for a null model.
                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }

                var ownAssembly = typeof(CommonInformationSerializer).Assembly;
                // Other types resolve only when their assembly's simple name equals this
                // assembly's, ignoring version and key, and only if the type exists there.
                // Everything else throws SerializationException; the parameterless
                // DeserializeInternal logs it and returns null.
                if (new AssemblyName(assemblyName).Name == ownAssembly.GetName().Name)
                {
                    var type = ownAssembly.GetType(typeName, false);
                    if (type != null)
                    {
                        return type;
                    }
                }

                throw new SerializationException($"Type {typeName} is not allowed in common information files.");
            }
        }
    }
}
