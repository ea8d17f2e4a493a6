/*
 * Autofac module that pulls in the scene-set and timer modules, registers one shared change-log
 * localizer built on this assembly's resources, and maps the report service.
 */
namespace Sollemex.GdsChannels
{
  using Autofac;
  using Common;
  using Selsatia.Sollemex.Core;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.ChangeLog;
  using Selsatia.Sollemex.Core.Contracts.Reports;
  using Properties;
  using Timer;
  using Scenes;

  public class GdsChannelRegistry : Module
  {
    protected override void Load(ContainerBuilder builder)
    {
      builder.RegisterModule<SceneSetRegistry>();
      builder.RegisterModule<TimerRegistry>();

      builder.RegisterInstance(new ChangeLogItemLocalizer(Resources.ResourceManager)).As<IChangeLogItemLocalizer>();

      // Open generic mapping: any closed IViewModelCollectionFactory<,> resolves to the matching
      // ViewModelCollectionFactory<,>.
      builder.RegisterGeneric(typeof(ViewModelCollectionFactory<,>)).As(typeof(IViewModelCollectionFactory<,>));

      builder.RegisterType<GdsChannelsReportService>().As<IModuleReportService>();
    }
  }
}
