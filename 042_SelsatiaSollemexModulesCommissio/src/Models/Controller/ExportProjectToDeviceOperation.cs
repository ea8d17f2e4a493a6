/*
 * Sends the currently opened project to a commissioning item's device and records on the item
 * whether the copy failed. The project is exported to a stream, then saved through the device's
 * stateful connection. Success or failure comes back as an HttpClientResult; exceptions become a
 * Fatal result and are not rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Export;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Http;
using ErrorLevel = Selsatia.Sollemex.Universal.Http.ErrorLevel;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
  /// <summary>
  /// Copies the project to the device.
  /// </summary>
  public class ExportProjectToDeviceOperation : Progress, IExportProjectToDeviceOperation
  {
    private readonly IProjectExportService projectExportService;
    private readonly ICurrentProjectProvider projectProvider;
    private readonly IStatefulConnectionPool connectionPool;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExportProjectToDeviceOperation"/> class.
    /// </summary>
    /// <param name="projectExportService">To create the project xml.</param>
    /// <param name="projectProvider">To get the currently opened project.</param>
    /// <param name="statefulConnectionPool">To access the connection pool.</param>
    public ExportProjectToDeviceOperation(IProjectExportService projectExportService, ICurrentProjectProvider projectProvider, IStatefulConnectionPool statefulConnectionPool)
    {
      this.projectExportService = projectExportService;
      this.projectProvider = projectProvider;
      this.connectionPool = statefulConnectionPool;
    }

    /// <summary>
    /// Reports no progress; Value and IsRunning are not touched.
    /// </summary>
    public async Task<HttpClientResult> DownloadAsync(ICommissioningItemModel item, CancellationToken cancellationToken)
    {
      try
      {
        var stream = this.projectExportService.ExportStream(new ProjectExportParameter()
        {
          Project = this.projectProvider.GetCurrentOpenedProject()
        });

        var httpResult = await this.connectionPool.GetConnection(item.Device.DeviceId).SaveProject(item.Device, stream, cancellationToken);

        // Any level other than NoError, warnings included, marks the copy as failed.
        item.CopyProjectFailed = httpResult.Level != ErrorLevel.NoError;

        return httpResult;
      }
      catch (Exception e)
      {
        item.CopyProjectFailed = true;
        // The inner exception's message is preferred, because wrapper exceptions such as
        // AggregateException carry little detail themselves.
        return new HttpClientResult(ErrorLevel.Fatal, (e.InnerException ?? e).Message);
      }
    }
  }
}
