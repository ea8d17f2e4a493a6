namespace Selsatia.Sollemex.Core.ProjectMetadata
{
   using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
   using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
   using Selsatia.Sollemex.Universal.Interfaces.Core;

   /// <summary>
   /// Port manager service.
   /// </summary>
   internal class PortManager : IPortManager
   {
      /// <summary>
      /// The settings model.
      /// </summary>
      private readonly ISettingsModel settingsModel;

      /// <summary>
      /// Metadata service.
      /// </summary>
      private readonly IMetadataConfigurationServiceManager serviceManager;

      /// <summary>
      /// Initializes a new instance of the <see cref="PortManager"/> class.
      /// </summary>
      /// <param name="settingsModel">The settings model.</param>
      /// <param name="serviceManager">Metadata service.</param>
      public PortManager(ISettingsModel settingsModel, IMetadataConfigurationServiceManager serviceManager)
      {
         this.settingsModel = settingsModel;
         this.serviceManager = serviceManager;
      }

      /// <summary>
      /// Sets the port of the new project.
      /// </summary>
      /// <param name="projectId">Selected Id.</param>
      public void SetupConnectionForProject(string projectId)
      {
         string port = this.serviceManager.GetPort(projectId);
         // The port is not checked; whatever the metadata service returns is put into the address
         // as is.
         this.SetCurrentConfigurationServicePort(port);
      }

      /// <inheritdoc />
      public override string ToString()
      {
         return "PortManager: Port " + this.settingsModel.ServiceUri;
      }

      /// <summary>
      /// Sets the port.
      /// </summary>
      /// <param name="port">The port.</param>
      private void SetCurrentConfigurationServicePort(string port)
      {
         this.settingsModel.ServiceUri = "http://127.0.0.1:" + port + "/service/configuration/";
      }
   }
}
