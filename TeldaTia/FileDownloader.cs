using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace TeldaTia
{
    /// <summary>
    /// The outcome carried by each progress report. None means the download is still running.
    /// </summary>
    public enum ProgressStatus
    {
        None,
        Success,
        Failure
    }

    /// <summary>
    /// percentDone is 0 to 100 while downloading and -1 when an address failed. payload is the file
    /// path on progress and success, and the failed address on failure.
    /// </summary>
    public delegate void ProgressChangedHandler(int percentDone, string message, ProgressStatus status, object payload);

    /// <summary>
    /// Downloads one file from the first of several mirrors that answers.
    /// </summary>
    public class FileDownloader
    {
        /// <summary>
        /// The proxy every download goes through when set; otherwise the default proxy.
        /// </summary>
        public static WebProxy CustomProxy;

        /// <summary>
        /// Raised on the thread that called DownloadSync, not on the UI thread.
        /// </summary>
        public event ProgressChangedHandler Downloading;

        private readonly List<string> urls;
        private readonly string folder;
        /// <summary>
        /// Volatile because CancelSync runs on a different thread from DownloadSync.
        /// </summary>
        private volatile bool cancelled;
        /// <summary>
        /// The request in flight, kept so CancelSync can abort a blocking read. It is null between
        /// attempts.
        /// </summary>
        private volatile WebRequest current;

        public FileDownloader(List<string> urls, string folder)
        {
            this.urls = urls;
            this.folder = folder;
        }

        /// <summary>
        /// The path of the file being or last downloaded.
        /// </summary>
        public string DownloadingTo { get; private set; }

        /// <summary>
        /// Tries the addresses in order and keeps the first file that downloads whole.
        /// </summary>
        public void DownloadSync()
        {
            // Reset so the same downloader can run again after a cancel.
            this.cancelled = false;
            Exception last = null;
            foreach (string url in this.urls)
            {
                if (this.cancelled)
                {
                    break;
                }
                // Any failure, including an abort, moves on to the next address. The check above
                // ends the loop after a cancel.
                try
                {
                    this.Download(new Uri(url));
                    this.Report(100, null, ProgressStatus.Success, this.DownloadingTo);
                    return;
                }
                catch (Exception ex)
                {
                    // Only the error from the last address tried becomes the inner exception.
                    last = ex;
                    this.Report(-1, null, ProgressStatus.Failure, url);
                }
            }
            if (this.cancelled)
            {
                throw new OperationCanceledException("Đã huỷ tải tệp.");
            }
            // Also reached with an empty address list, and then there is no inner exception.
            throw new WebException("Không tải được tệp từ máy chủ cập nhật.", last);
        }

        /// <summary>
        /// Stops a running download.
        /// </summary>
        public void CancelSync()
        {
            // The flag is set before the abort, so the read loop stops even if the abort misses
            // the request.
            this.cancelled = true;
            WebRequest request = this.current;
            if (request != null)
            {
                request.Abort();
            }
        }

        private void Download(Uri uri)
        {
            WebRequest request = WebRequest.Create(uri);
            if (CustomProxy != null)
            {
                request.Proxy = CustomProxy;
            }
            this.current = request;
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream input = response.GetResponseStream())
                {
                    // The file is named after the last path segment of the address, so every
                    // address with the same file name writes to the same file.
                    string path = Path.Combine(this.folder, Path.GetFileName(uri.LocalPath));
                    // Set before any bytes are written, so after a failure it points at a partial
                    // file.
                    this.DownloadingTo = path;
                    // -1 or 0 when the server sends no length. Progress is then not reported.
                    long total = response.ContentLength;
                    long done = 0;
                    byte[] buffer = new byte[8192];
                    using (FileStream output = File.Create(path))
                    {
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (this.cancelled)
                            {
                                throw new OperationCanceledException();
                            }
                            output.Write(buffer, 0, read);
                            done += read;
                            if (total > 0)
                            {
                                // 4,096,000 of 8,192,000 bytes gives 50. The arithmetic is done in
                                // long, so done * 100 cannot overflow.
                                this.Report((int)(done * 100 / total), null, ProgressStatus.None, path);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared even on failure, so a later cancel never aborts a finished request.
                this.current = null;
            }
        }

        private void Report(int percentDone, string message, ProgressStatus status, object payload)
        {
            // Copied so that a handler removed between the check and the call cannot cause a null
            // call.
            ProgressChangedHandler handler = this.Downloading;
            if (handler != null)
            {
                handler(percentDone, message, status, payload);
            }
        }
    }
}
