/*
 * Carries one chapter content entry as two report-value lists, left and right, each starting
 * empty.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
	public class DoorCommunicationChapterContentDataSource : IDoorCommunicationChapterContentDataSource, IDoorCommunicationContentDataSource
	{
		public DoorCommunicationChapterContentDataSource()
		{
			Left = new List<IReportValueDataSource>();
			Right = new List<IReportValueDataSource>();
		}

		/// <summary>
		/// Internal setter: other assemblies can fill the lists but not replace them.
		/// </summary>
		public IList<IReportValueDataSource> Left { get; internal set; }
		public IList<IReportValueDataSource> Right { get; internal set; }
	}
}
