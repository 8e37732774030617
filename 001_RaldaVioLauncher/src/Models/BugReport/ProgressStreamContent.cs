using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace RaldaVio.Launcher.Models.BugReport
{
    /// <summary>
    /// Stream content that reports each written chunk: bytes of the chunk, bytes sent so far and
    /// the stream's length. Disposing the content disposes the stream.
    /// </summary>
    public class ProgressStreamContent : HttpContent
    {
        private readonly Stream _content;
        private readonly int _bufferSize;

        public event Action<long, long, long> ProgressChanged;

        public ProgressStreamContent(Stream content, int bufferSize)
        {
            _content = content;
            _bufferSize = bufferSize;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[_bufferSize];
            var totalBytes = _content.Length;
            long currBytes = 0;
            int bytes;

            while ((bytes = await _content.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                await stream.WriteAsync(buffer, 0, bytes).ConfigureAwait(false);
                currBytes += bytes;
                ProgressChanged?.Invoke(bytes, currBytes, totalBytes);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _content.Length;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _content.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
