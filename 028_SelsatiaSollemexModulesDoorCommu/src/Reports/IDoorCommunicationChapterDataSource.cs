/*
 * Describes a door communication report chapter by its header, header image, order, left and right
 * column headings and content items.
 */
using System.Drawing;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
    public interface IDoorCommunicationChapterDataSource
    {
        string Header { get; }
        int Order { get; }
        Bitmap HeaderImage { get; }
        string LeftHeader { get; }
        string RightHeader { get; }

        IEnumerable<IDoorCommunicationContentDataSource> Content { get; }
    }
}
