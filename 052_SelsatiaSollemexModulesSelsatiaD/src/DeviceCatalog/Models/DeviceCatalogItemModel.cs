/*
 * Catalog entry for one device package, holding its type code, firmware and hardware versions,
 * release notes, file path and reset flag. The system type is supplied later as a Lazy through
 * SetSystemType and is evaluated on first read. Custom serialization keeps only the type, name,
 * versions, path and reset flag, so product info and release notes come back empty. Equality
 * compares type, firmware and hardware version against any IDeviceInfo.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
   using System;
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Device;

   [Serializable]
   public class DeviceCatalogItemModel : IDeviceCatalogItemModel
   {
      /// <summary>
      /// A default Lazy yields the enum's default value unless SetSystemType replaces it.
      /// Deserialized instances also start with this default.
      /// </summary>
      private Lazy<SystemTypeEnum> systemType = new Lazy<SystemTypeEnum>();

      public DeviceCatalogItemModel(
         string entityName, 
         string type, 
         string firmwareVersion, 
         string hardwareVersion, 
         List<string> releaseNotes, 
         ProductInfo productInfo, 
         string filePath, bool resetRequired)
      {
         this.ProductInformation = productInfo;
         this.HardwareVersion = hardwareVersion;
         this.EntityName = entityName;
         this.Type = type;
         this.FirmwareVersion = firmwareVersion;
         this.ReleaseNotes = releaseNotes;
         this.Filepath = filePath;
         this.ResetRequired = resetRequired;
      }

      protected DeviceCatalogItemModel(SerializationInfo info, StreamingContext context)
      {
         this.Type = info.GetString("Type");
         this.EntityName = info.GetString("EntityName");
         this.FirmwareVersion = info.GetString("FirmwareVersion");
         this.HardwareVersion = info.GetString("HardwareVersion");
         this.Filepath = info.GetString("Filepath");
         this.ResetRequired = info.GetBoolean("ResetRequired");

         this.ProductInformation = new ProductInfo();
         this.ReleaseNotes = new List<string>();
      }
      
      public string EntityName { get; set; }

      public string Type { get; set; }

      public ProductInfo ProductInformation { get; set; }

      public string FirmwareVersion { get; set; }

      public string FirmwareVersionShort { get
         {
            System.Version firmwareVersion = new System.Version(this.FirmwareVersion);
            return string.Format("{0}.{1}", firmwareVersion.Major, firmwareVersion.Minor);
         }
      }

      public string HardwareVersion { get; set; }

      public string Filepath { get; set; }

      public bool ResetRequired { get; set; }

      public SystemTypeEnum SystemType => systemType.Value;

      /// <summary>
      /// True when the major firmware version is below 1; for example, "0.9.1" gives true and "1.0"
      /// gives false.
      /// </summary>
      public bool IsSpecialDevicePackage => new System.Version(this.FirmwareVersion).Major < 1;

      public List<string> ReleaseNotes { get; set; }

      public IEnumerable<string> Tags { get; set; }

      public override bool Equals(object obj)
      {
         if (ReferenceEquals(this, obj))
         {
            return true;
         }

         // Objects that are not IDeviceInfo compare unequal. Otherwise, because other is typed as
         // IDeviceInfo, the call below resolves to the typed overload.
         var other = obj as IDeviceInfo;
         if (other == null)
         {
            return false;
         }

         return this.Equals(other);
      }

      public override int GetHashCode()
      {
         // Every instance has the same hash, so hash-based collections decide matches by Equals
         // alone.
         return 1;
      }

      /// <summary>
      /// ReleaseNotes, ProductInformation, Tags and the system type are not written. The keys must
      /// match those the protected constructor reads.
      /// </summary>
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue("Type", this.Type);
         info.AddValue("EntityName", this.EntityName);
         info.AddValue("FirmwareVersion", this.FirmwareVersion);
         info.AddValue("HardwareVersion", this.HardwareVersion);
         info.AddValue("Filepath", this.Filepath);
         info.AddValue("ResetRequired", this.ResetRequired);
      }
        
      public bool Equals(IDeviceInfo obj)
      {
         // Compares type, firmware and hardware version as ordinal strings; a null in any of these
         // on this instance throws.
         return this.Type.Equals(obj.Type) && this.FirmwareVersion.Equals(obj.FirmwareVersion) && this.HardwareVersion.Equals(obj.HardwareVersion);
      }

      /// <summary>
      /// Replaces the Lazy, and its value is computed on the first SystemType read after this call.
      /// </summary>
      public void SetSystemType(Lazy<SystemTypeEnum> systemType)
      {
         this.systemType = systemType;
      }
   }
}
