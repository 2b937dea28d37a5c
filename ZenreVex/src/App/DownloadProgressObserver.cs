using ZenreVex.Common;

namespace ZenreVex
{
    /// <summary>Logs the progress of a required update's download (the splash shows its status text meanwhile).</summary>
    public class DownloadProgressObserver : IDownloadProgressObserver
    {
        private int _size;
        private int _received;

        public void OnDownloadStarted() => LogSessions.Main.LogMessage("Update download started");

        public void OnDownloadSizeKnown(int bytesToDownloadCount) => _size = bytesToDownloadCount;

        public void OnBytesReceived(int bytesCount) => _received += bytesCount;

        public void OnDownloadCompleted() => LogSessions.Main.LogMessage($"Update downloaded: {_received}/{_size} bytes");
    }
}
