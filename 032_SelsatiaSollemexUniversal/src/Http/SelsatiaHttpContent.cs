/*
 * Copies a source stream into an HTTP body in 4096-byte chunks, starting at the position the
 * stream had when this content was built. A seekable stream is rewound to that position on each
 * serialization so the same bytes can be sent again, and the length it reports is what remains
 * from there.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Universal.Http
{
    public class SelsatiaHttpContent : HttpContent
    {
        private readonly Stream _content;
        private readonly CancellationToken _cancellationToken;
        private readonly long _startPosition;

        private const int ChunkSize = 4096;

        public SelsatiaHttpContent(Stream content, CancellationToken cancellationToken)
        {
            _content = content;
            _cancellationToken = cancellationToken;
            // The start is fixed here, so reads made on the stream after construction do not move
            // where the body begins.
            _startPosition = _content.Position;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var contentLenght = _content.Length;

            if (_content.CanSeek)
            {
                _content.Position = _startPosition;
            }

            for (var i = _startPosition; i < contentLenght;)
            {
                // A cancellation noticed at the top of a pass ends the copy quietly, leaving the
                // body shorter than the reported length.
                if (_cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                var buffer = new byte[ChunkSize];

                var read = await _content.ReadAsync(buffer, 0, ChunkSize, _cancellationToken);
                if (read == 0)
                {
                    break;
                }
                await stream.WriteAsync(buffer, 0, read, _cancellationToken);
                i += read;
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            if (_content.CanSeek)
            {
                // For example, a 10000-byte stream captured at position 4000 reports 6000.
                length = _content.Length - _startPosition;
                return true;
            }
            length = 0;
            return false;
        }
    }
}
