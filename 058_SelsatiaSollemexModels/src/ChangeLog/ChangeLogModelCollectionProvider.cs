/*
 * Looks up the change log collection of the project that is open now. The project is read as a
 * dynamic model and asked for the URI of its ChangeLogs relation, and that URI is handed to the
 * object cache to fetch the collection.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Models.ChangeLog
{
	public class ChangeLogModelCollectionProvider : IChangeLogModelCollectionProvider
	{
		private readonly ICurrentProjectProvider currentProjectProvider;

		private readonly IObjectCacheFacade objectCache;

		public ChangeLogModelCollectionProvider(ICurrentProjectProvider currentProjectProvider, IObjectCacheFacade objectCache)
		{
			this.objectCache = objectCache;
			this.currentProjectProvider = currentProjectProvider;
		}

		public IServiceObjectReadOnlyCollection GetChangeLogCollection()
		{
			// With no open project there is nothing to look up, so callers get null and must check
			// for it.
			if (currentProjectProvider.IsProjectOpen())
			{
				IDynamicModel projectModel = currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel;
				Uri uriOfFirstRelationTypeByQualifiedName = projectModel.GetUri(QualifiedName.ChangeLogs);
				IServiceObjectReadOnlyCollection changeLogs = objectCache.GetModelCollection(uriOfFirstRelationTypeByQualifiedName);
				return changeLogs;
			}
			return null;
		}
	}
}
