/*
 * Progress payload structs and handler delegates for upload and download events. The structs carry
 * total and transferred byte counts, progress, speed and, for downloads, a byte buffer.
 */
namespace HttpProc
{
    public struct UploadEventArgs
    {
        public long totalBytes;
        public long bytesSent;
        public double sendProgress;
        public double sendSpeed;
    }

    public struct DownloadEventArgs
    {
        public long totalBytes;
        public long bytesReceived;
        public double ReceiveProgress;
        public byte[] receivedBuffer;
        public double receiveSpeed;
    }

    public delegate void WebClientUploadEvent(object sender, UploadEventArgs e);

    public delegate void WebClientDownloadEvent(object sender, DownloadEventArgs e);
}
