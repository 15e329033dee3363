using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Core.BOL.Loader
{
    /// <summary>
    /// Downloads the installer of a new version.
    /// </summary>
    public class UpdateLoader
    {
        #region Fields

        private const int BufferSize = 81920;
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        #endregion

        #region Public Methods

        /// <summary>
        /// Downloads uri to the file at path, reporting the percentage done (0 to 100). Throws
        /// OperationCanceledException when the token is cancelled, and the HTTP or IO error when the
        /// download fails.
        /// </summary>
        public async Task LoadFile(string uri, string path, IProgress<int> progress, CancellationToken cancellationToken)
        {
            TorbebexLogger.GetLogger.Debug("Method: LoadFile - Started");
            TorbebexLogger.GetLogger.Trace("Method: LoadFile - Parameters: {0}, {1}", uri, path);

            progress?.Report(0);
            using (var response = await Client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var total = response.Content.Headers.ContentLength;

                // A read waiting for a stalled server ends when the token closes the response.
                using (cancellationToken.Register(response.Dispose))
                using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var target = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    var buffer = new byte[BufferSize];
                    long received = 0;
                    var reported = 0;
                    int read;
                    try
                    {
                        while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            await target.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
                            received += read;

                            // Without a length the percentage is unknown until the end.
                            var percent = total > 0 ? (int)(received * 100 / total.Value) : 0;
                            if (percent > reported && percent < 100)
                            {
                                reported = percent;
                                progress?.Report(percent);
                            }
                        }
                    }
                    catch (Exception e) when (cancellationToken.IsCancellationRequested && !(e is OperationCanceledException))
                    {
                        throw new OperationCanceledException("The download was cancelled.", e, cancellationToken);
                    }
                }
            }
            progress?.Report(100);

            TorbebexLogger.GetLogger.Debug("Method: LoadFile - Finished");
        }

        #endregion
    }
}
