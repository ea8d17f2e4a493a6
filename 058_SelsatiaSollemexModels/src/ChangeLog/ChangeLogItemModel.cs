/*
 * Common base for every change log item type here; both constructors only pass their arguments on
 * to EntityModelBase, so id, uri, author and dates live there.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Models.ChangeLog
{
	public class ChangeLogItemModel : EntityModelBase, global::Selsatia.Sollemex.Core.Contracts.ChangeLog.Model.IChangeLogItemModel
	{
		public ChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified) : base(id, uri, author, created, lastModified)
		{
		}

		public ChangeLogItemModel(IIdObject id) : base(id)
		{
		}
	}
}
