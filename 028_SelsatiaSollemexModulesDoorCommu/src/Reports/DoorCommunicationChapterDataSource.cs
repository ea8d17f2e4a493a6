/*
 * Describes a report chapter: header text and image, order number, left and right captions, and
 * its content entries.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
	public class DoorCommunicationChapterDataSource : IDoorCommunicationChapterDataSource
	{
		public string Header { get; internal set; }
		public int Order { get; internal set; }
		public System.Drawing.Bitmap HeaderImage { get; internal set; }
		public string LeftHeader { get; internal set; }
		public string RightHeader { get; internal set; }

		/// <summary>
		/// Left null until set from within this assembly.
		/// </summary>
		public IEnumerable<IDoorCommunicationContentDataSource> Content { get; internal set; }
	}
}
