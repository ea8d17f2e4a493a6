/*
 * Change log entry that marks an undo or a redo, pointing at the change log item it refers to,
 * with IsUndo telling which of the two it is.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Sollemex.LegacyModule.Contracts.ChangeLog;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.ChangeLog
{
	public class UndoRedoChangeLogItemModel : ChangeLogItemModel, IUndoRedoChangeLogItemModel
	{

        public UndoRedoChangeLogItemModel(IdObject idObject) : base(idObject) { }

        public UndoRedoChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified, bool isUndo, IChangeLogItemModel changeLog) : base(id, uri, author, created, lastModified)
		{
			// Only this constructor rejects a null target; the id-only constructor and the public
			// setter let ChangeLog stay null.
			if (changeLog == null)
			{
				throw new ArgumentNullException("changeLog");
			}
			IsUndo = isUndo;
			ChangeLog = changeLog;
		}
        public bool IsUndo { get; set; }

        public IChangeLogItemModel ChangeLog { get; set; }
	}
}
