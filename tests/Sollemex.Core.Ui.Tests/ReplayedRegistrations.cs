using System;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// A container for classes that CoreUiModuleRegistry registers: each Load group of the registry also registers WPF views,
	/// whose types need PresentationFramework, which Mono lacks, so a test replays the registrations of the classes it runs
	/// as the registry makes them; Core's repository and services are mocks.
	/// </summary>
	public abstract class ReplayedRegistrations
	{
		protected readonly Mock<IRepository> repository = new Mock<IRepository>();
		protected readonly ContainerBuilder builder = new ContainerBuilder();

		protected ReplayedRegistrations()
		{
			builder.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository() == repository.Object));
		}

		/// <summary>A class internal to Core.Ui.</summary>
		protected static Type Internal(string name) => typeof(CoreUiModule).Assembly.GetType("Selsatia.Sollemex.Core.Ui." + name, true);

		/// <summary>
		/// Builds the container from the registrations the test replayed and the mocks, which take the place of the
		/// services of Core and the modules.
		/// </summary>
		protected IContainer Build(params Mock[] mocks)
		{
			foreach (var mock in mocks)
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}

			return builder.Build();
		}
	}
}
