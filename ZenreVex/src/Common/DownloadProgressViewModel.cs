/*
 * Shows download progress from observer callbacks. OnDownloadStarted starts a 200 ms dispatcher
 * timer, OnDownloadSizeKnown and OnBytesReceived only update plain counters, and each tick turns
 * those counters into a percent and an "x/y Mb" text. The displayed properties are recomputed only
 * on ticks, not inside the byte callbacks. OnDownloadCompleted stops the timer, so
 * OnDownloadStarted must come first.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Windows.Threading;
    using global::Common;

    public class DownloadProgressViewModel : ObservableObject, IDownloadProgressObserver
    {
        private double _progressPercents;

        public double ProgressPercents
        {
            get { return _progressPercents; }
            set
            {
                _progressPercents = value;
                RaisePropertyChanged();
            }
        }

        private string _prorgessDescription;

        public string ProrgessDescription
        {
            get { return _prorgessDescription; }
            set
            {
                _prorgessDescription = value;
                RaisePropertyChanged();
            }
        }

        private bool _performingProgresslessOperation;

        public bool PerformingProgresslessOperation
        {
            get { return _performingProgresslessOperation; }
            set
            {
                _performingProgresslessOperation = value;
                RaisePropertyChanged();
            }
        }

        private void _updateProgressTimer_Tick(object sender, EventArgs e)
        {
            _updateProgress();
        }

        /// <summary>
        /// Percent is received bytes over total bytes times 100, in double arithmetic: 1,500,000 of
        /// 3,000,000 bytes gives 50. Before the size is known, BytesToDownload is 0, so the
        /// division yields NaN or infinity instead of throwing.
        /// </summary>
        private void _updateProgress()
        {
            ProgressPercents = ((double)DownloadedBytes / BytesToDownload) * 100;

            // The busy flag set at start stays on until the received bytes round to at least 0.01
            // MB, then turns off.
            if (getMb(DownloadedBytes) > 0)
            {
                PerformingProgresslessOperation = false;
            }

            ProrgessDescription = string.Format("{0}/{1} Mb", getMb(DownloadedBytes), getMb(BytesToDownload));
        }

        /// <summary>
        /// Возвращает кол-во мегабайт, округленное до 2-го знака после запятой.
        /// </summary>
        private double getMb(int value)
        {
            // Divides by 1024 twice and rounds to two decimals: 1,500,000 bytes gives 1.43.
            return Math.Round(value / 1024.0 / 1024.0, 2);
        }

        public DispatcherTimer _updateProgressTimer;

        public void OnDownloadStarted()
        {
            PerformingProgresslessOperation = true;
            _updateProgressTimer = new DispatcherTimer
                                   {
                                       Interval = TimeSpan.FromMilliseconds(200)
                                   };

            _updateProgressTimer.Tick += _updateProgressTimer_Tick;
            _updateProgressTimer.Start();
        }

        public void OnDownloadSizeKnown(int bytesToDownloadCount)
        {
            BytesToDownload = bytesToDownloadCount;
        }

        public int BytesToDownload;

        public int DownloadedBytes;

        public void OnBytesReceived(int bytesCount)
        {
            DownloadedBytes += bytesCount;
        }

        /// <summary>
        /// No final update is made here, so the shown values are those of the last tick before
        /// stopping.
        /// </summary>
        public void OnDownloadCompleted()
        {
            _updateProgressTimer.Stop();
        }
    }
}
