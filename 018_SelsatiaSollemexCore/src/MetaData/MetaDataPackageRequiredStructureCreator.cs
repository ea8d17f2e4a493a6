/*
 * Copies every metadata package embedded as a resource into a fixed folder under the common
 * application data directory. Each package becomes a zip file named from its resource key.
 * Existing files are skipped, so repeated runs only add missing packages.
 */
namespace Selsatia.Sollemex.Core.MetaData
{
    using System;
    using System.Globalization;
    using System.IO;
    using MetaDataPackages;

    public class MetaDataPackageRequiredStructureCreator : IMetaDataPackageRequiredStructureCreator
    {
        public void Create()
        {
            var resourceSet = Core.MetaData.MetaDataPackages.MetaDataPackages.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            var metaDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selsatia", "Selsatia Project Assistant", "MetaDataPackages");
            Directory.CreateDirectory(metaDataDirectory);
            foreach (var oneResource in resourceSet)
            {
                var resource = (System.Collections.DictionaryEntry)oneResource;
                var metaDataPackageName = resource.Key.ToString();
                // The text before the last underscore is kept and joined with a dot to the single
                // character after it. For example, key "Pkg_1_2x" gives "Pkg_1.2", and the file is
                // "Pkg_1.2.zip". A key without an underscore makes LastIndexOf return -1, and
                // Substring then throws.
                var metaDataPackageDisplayVersion = metaDataPackageName.Substring(0, metaDataPackageName.LastIndexOf("_")) + "." + metaDataPackageName.Substring(metaDataPackageName.LastIndexOf("_")+1, 1);
                var resourceBytes = resource.Value as byte[];
                var fullPath = Path.Combine(metaDataDirectory, string.Format("{0}{1}", metaDataPackageDisplayVersion, ".zip"));
                // A package already on disk is never overwritten, even if the embedded bytes
                // differ.
                if (!File.Exists(fullPath))
                {
                    using (var fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
                    {
                        fileStream.Write(resourceBytes, 0, resourceBytes.Length);
                        fileStream.Close();
                    }
                }
            }
        }
    }
}
