using Autofac;
using Selsatia.Sollemex.Core.EndUserDoc.Report;
using Selsatia.Sollemex.Core.EndUserDoc.Report.Sections;

namespace Selsatia.Sollemex.Core.EndUserDoc
{
    /// <inheritdoc />
    public class CoreEndUserDocModuleRegistry : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<CoreEndUserDocModule>();
            builder.RegisterType<EndUserDocumentation>().As<IEndUserDocumentation>();
            // Single instance, so the report built for the open project is shared until the
            // project is closed.
            builder.RegisterType<EndUserReportService>().As<IEndUserReportService>().SingleInstance();
            builder.RegisterType<EndUserReportInformationFactory>().As<IEndUserReportInformationFactory>();
            builder.RegisterType<ReportInformationEndUserReport>().As<IReportInformationEndUserReport>();
            builder.RegisterType<EndUserSubReportInformationFactory>().As<IEndUserSubReportInformationFactory>();
            builder.RegisterType<EndUserSubReportAppIntroInformationFactory>().As<IEndUserSubReportAppIntroInformationFactory>();
            builder.RegisterType<EndUserSubReportUsersInformationFactory>().As<IEndUserSubReportUsersInformationFactory>();
            builder.RegisterType<EndUserSubReportEnetInformationFactory>().As<IEndUserSubReportEnetInformationFactory>();
        }
    }
}
